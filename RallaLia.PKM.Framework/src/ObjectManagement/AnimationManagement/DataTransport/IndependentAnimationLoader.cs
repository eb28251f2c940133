using System.Collections;

using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport
{
	/// <summary>
	/// The IndependentAnimationLoader class provides a clean, self-contained API for loading animations 
    /// and key frame collections from animation sets in specific configurations in a knowledge object.
	/// </summary>
	public static class IndependentAnimationLoader
	{
		#region Static Methods

        /// <summary>
        /// Returns null when the configuration id is not among the knowledge object's
        /// configurations. Otherwise it returns a new dictionary carrying animationId, filled from
        /// that configuration.
        /// </summary>
        public static IKeyFrameDictionary LoadAnimationFromConfiguration( IKnowledgeObjectContext context, string configurationId, string animationId, bool useRelativeNodeStates )
        {
            Precondition.ArgumentNotNull( context, "context" );
            Precondition.ArgumentNotNull( configurationId, "configurationId" );
            Precondition.ArgumentNotEmpty( configurationId, "configurationId" );
            Precondition.ArgumentNotNull( animationId, "animationId" );
            Precondition.ArgumentNotEmpty( animationId, "animationId" );

            // Create a file finder for the current knowledge object            
            FileFinder fileFinder = new FileFinder( context.KnowledgeObject.KnowledgeObjectFilePath, string.Empty, false );

            //Check the configuration exists
            Hashtable configurations = ConfigurationsListDataLoader.GetConfigurationsProperties( fileFinder );
            if (!configurations.ContainsKey( configurationId )) return null;
            
            //Retrieve the configuration properties
            ConfigurationProperties configurationProperties = ConfigurationsListDataLoader.GetConfigurationProperties(fileFinder, configurationId);                     

            // set up animation 
            IKeyFrameDictionary animation = new KeyFrameDictionary( context.EventHubKey );                
            animation.ID = animationId;

            // Load animation
            AnimationDataLoader animationDataLoader = new AnimationDataLoader( context.EventHubKey, context );
            // The dictionary is created as KeyFrameDictionary just above, so the cast here always
            // yields a non-null instance.
            animationDataLoader.LoadKeyFramesFromConfiguration( context, configurationProperties, fileFinder, animation as KeyFrameDictionary, useRelativeNodeStates );

            return animation;
        }
		#endregion
	}
}
