using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Framework.DataTransport;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport
{
    /// <summary>
    /// Loader which loads animation data.
    /// </summary>
    /// <remarks>
    /// The loader supports configuration and engine versions 4.0, 4.1 and current.
    /// </remarks>
    public class AnimationDataLoader : AnimationXmlDataLoader
    {
        /// <summary>
        /// Initializes a new instance of AnimationDataLoader.
        /// </summary>
        public AnimationDataLoader(object eventHubKey, IKnowledgeObjectContext context) :
            base(eventHubKey, context)
        {
        }

        #region Methods

        /// <summary>
        /// Loads all available animation data (metadata and all key frame data).
        /// </summary>
        /// <param name="fileFinder">The database file finder.</param>
        /// <param name="configuration">The current configuration.</param>
        /// <param name="loadedVersion">Version of the animation file.</param>
        /// <exception cref="PrecondtitionException">
        /// - invalid fileFinder == null.
        /// - invalid configuration == null.
        /// </exception>
        public void LoadData(
            FileFinder fileFinder, 
            IKnowledgeObjectConfiguration configuration,
            Version loadedVersion)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(configuration, "configuration");

            using (Stream animationStream = fileFinder.GetStream(KOFiles.AnimationsXml))
            {
                m_CurrentConfiguration = configuration;
                m_IsAllWorldTransform = false;
                OnDataReferenceLoaded(GetAnimations(fileFinder, animationStream, 
                    loadedVersion, configuration.ID, false));
            }
        }

        /// <summary>
        /// Gets a collection of IKeyFrameDictionaries from a specified animation stream.
        /// </summary>
        /// <param name="fileFinder">A fileFinder to access the AnimationsData for the current configuration.</param>
        /// <param name="animationStream">The animation stream from which to load the IKeyFrameDictionaries.</param>
        /// <param name="loadedVersion">Version of the animation file.</param>
        /// <param name="configurationId">The ID of the configuration for which the animation is being loaded.</param>
        /// <param name="forceLoad">True to load all dictionaries regardless of KeyFrameProvider settings,
        /// False otherwise.</param>
        /// <returns>A collection of IKeyFrameDictionaries from a specified animation stream.</returns>
        /// <exception cref="PrecondtitionException">
        /// - invalid fileFinder == null.
        /// - invalid animationStream == null.
        /// - invalid configurationId == null.
        /// - invalid configurationId == empty.
        /// </exception>
        public Dictionary<string, IKeyFrameDictionary> GetAnimations(
            FileFinder fileFinder,
            Stream animationStream, 
            Version loadedVersion,
            string configurationId,
            bool forceLoad)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(animationStream, "animationStream");
            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");

            try
            {
                //from the version 4.1. the animation storage changed so newer versions of the engine can not
                //use the old storage method and vice versa
                if (loadedVersion > Version4_0)
                {
                    return GetKeyFrameDictionaries(fileFinder, animationStream, configurationId, forceLoad);
                }
                else
                {
                    return GetKeyFrameDictionaries(animationStream, loadedVersion);
                }
            }
            catch (Quaranor.Exceptions.BadPath)
            {
                throw;
            }
            catch (Exception ex)
            {
                //here we can't throw KnowledgeObjectXmlLoadingException because
                //we don't know wether the loading stopped at animation or not
                ex.Data.Add(ConfigurationExceptionDataKey, configurationId);
                ex.Data.Add(AnimationVersionExceptionDataKey, loadedVersion.ToString());
                throw;
            }
        }

        /// <summary>
        /// Loads the KeyFrames for a given IKeyFrameDictionary and configuration ID.
        /// </summary>
        /// <param name="fileFinder">A fileFinder to access the AnimationsData for the current configuration.</param>
        /// <param name="animationToLoad">The IKeyFrameDictionary of which to load the KeyFrames.</param>
        /// <param name="configurationId">The ID of the configuration for which the animation is being loaded.</param>
        /// <exception cref="PrecondtitionException">
        /// - invalid fileFinder == null.
        /// - invalid animationToLoad == null.
        /// - invalid animationToLoad.ID == null.
        /// - invalid animationToLoad.ID == empty.
        /// - invalid configurationId == null.
        /// - invalid configurationId == empty.
        /// </exception>
        /// <exception cref="InvariantException">Invalidated after load! m_KnowledgeObjectContext is null!</exception>
        public void LoadKeyFrames(
            IFileFinder fileFinder,
            KeyFrameDictionary animationToLoad,
            string configurationId)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(animationToLoad, "animationToLoad");
            Precondition.ArgumentNotNull(animationToLoad.ID, "animationToLoad.ID");
            Precondition.ArgumentNotEmpty(animationToLoad.ID, "animationToLoad.ID");
            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");
            Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            ConfigurationProperties configuration = ConfigurationsListDataLoader.GetConfigurationProperties(fileFinder, configurationId);
            m_CurrentLoadedVersion = configuration.Version;
            LoadKeyFramesFromConfiguration(m_KnowledgeObjectContext, configuration, fileFinder, animationToLoad);
        }

        /// <summary>
        /// Gets a Dictionary of animation ids mapped to animation names contained in 
        /// the specified AnimationsXml stream.
        /// </summary>
        /// <param name="context">Current context.</param>
        /// <param name="fileFinder">A database file finder.</param>
        /// <returns>A Dictionary of animation ids mapped to animation names.</returns>
        /// <exception cref="PrecondtitionException">invalid context == null.</exception>
        /// <exception cref="PrecondtitionException">invalid fileFinder == null.</exception>
        public static IDictionary<string, string> GetAnimationNamesAndIds(
            IKnowledgeObjectContext context,
            FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            using (Stream animationStream = fileFinder.GetStream(KOFiles.AnimationsXml))
            {
                if (fileFinder.ConfigurationVersion > Version4_0)
                {
                    KeyFrameDictionaryMetadataCollection animationsMetadata =
                        GetAnimationsMetadata(context, fileFinder.ConfigurationVersion, animationStream);

                    Dictionary<string, string> animationInfo = new Dictionary<string, string>();
                    foreach (KeyFrameDictionaryMetadata metaData in animationsMetadata)
                    {
                        animationInfo.Add(metaData.ID, metaData.Name);
                    }

                    return animationInfo;
                }
                else
                {
                    return AnimationXmlDataLoader.GetAnimationNamesAndIds(animationStream);
                }
            }
        }

        /// <summary>
        /// Loads the KeyFrames for a given IKeyFrameDictionary and IKnowledgeObjectConfiguration.
        /// </summary>
        /// <param name="context">The databases context.</param>
        /// <param name="configuration">The current configuration.</param>
        /// <param name="fileFinder">The database file finder.</param>
        /// <param name="animationToLoad">The animation to load the KeyFrames for.</param>
        public void LoadKeyFramesFromConfiguration(
            IKnowledgeObjectContext context,
            ConfigurationProperties configuration,
            IFileFinder fileFinder,
            KeyFrameDictionary animationToLoad)
        {
            LoadKeyFramesFromConfiguration(context, configuration, fileFinder, 
                animationToLoad, context.IsAnimationDataReadOnly);
        }

        /// <summary>
        /// Loads the KeyFrames for a given IKeyFrameDictionary and IKnowledgeObjectConfiguration.
        /// </summary>
        /// <param name="context">The databases context.</param>
        /// <param name="configuration">The current configuration.</param>
        /// <param name="fileFinder">The database file finder.</param>
        /// <param name="animationToLoad">The animation to load the KeyFrames for.</param>
        /// <param name="isAnimationDataReadOnly">Indicates whether the animation data is read-only.</param>
        /// <exception cref="PrecondtitionException">
        /// - invalid context == null.
        /// - invalid configuration == null.
        /// - invalid fileFinder == null.
        /// - invalid animationToLoad == null.
        /// - invalid animationToLoad.ID == null.
        /// - invalid animationToLoad.ID == empty.
        /// </exception>
        public void LoadKeyFramesFromConfiguration(
            IKnowledgeObjectContext context,
            ConfigurationProperties configuration,
            IFileFinder fileFinder,
            KeyFrameDictionary animationToLoad,
            bool isAnimationDataReadOnly)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(configuration, "configuration");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(animationToLoad, "animationToLoad");
            Precondition.ArgumentNotNull(animationToLoad.ID, "animationToLoad.ID");
            Precondition.ArgumentNotEmpty(animationToLoad.ID, "animationToLoad.ID");

            AnimationDataContext animationDataContext =
                new AnimationDataContext(context, isAnimationDataReadOnly, configuration.Version);
            animationDataContext.CurrentAnimationName = animationToLoad.Name;

            IKeyFrameDictionary keyFrameDictionary;

            if (configuration.Version > Version4_0)
            {
                //load the whole key frame dictionary from its own file
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formater =
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter(
                    null, new System.Runtime.Serialization.StreamingContext(
                    System.Runtime.Serialization.StreamingContextStates.All,
                    animationDataContext));
                formater.Binder = new BinaryCOMBinder();

                using (Stream keyFramesStream = fileFinder.GetAnimationKeyFramesStream(animationToLoad.ID,
                        configuration.ID.ToString()))
                {
                    keyFrameDictionary = formater.Deserialize(keyFramesStream) as KeyFrameDictionary;
                }

                //notify about warnings
                OnKeyFramesLoaded(animationDataContext.AudioMissingWarnings);
            }
            else
            {
                //set the configuration in the file finder
                Invariant.Check(fileFinder is FileFinder,
                    "fileFinder is not of type FileFinder");
                (fileFinder as FileFinder).SetConfiguration(configuration);
                using (Stream animationsStream = fileFinder.GetStream(KOFiles.AnimationsXml))
                {
                    //set the loaded KeyFrames
                    keyFrameDictionary = LoadAnimationFromStreamById(
                        animationsStream, configuration.Version, animationToLoad.ID);
                }
            }

            animationToLoad.CopyKeyFramesFrom(keyFrameDictionary);
        }

        /// <summary>
        /// Skips the animation loading and immediately sends a message 
        /// to the animation engine that there is no animation data.
        /// </summary>
        internal void SkipDataLoading()
        {
            OnDataReferenceLoaded(new Dictionary<string, IKeyFrameDictionary>());
        }

        #endregion

        #region Impl

        private void EnsureAnimationDataStreamAvailable(IFileFinder fileFinder, string animationId, string configurationId)
        {
            if (m_CurrentLoadedVersion > Version4_0)
            {
                using (Stream keyFrames = fileFinder.GetAnimationKeyFramesStream(animationId, configurationId))
                {
                    keyFrames.Close();
                }
            }
        }

        /// <summary>
        /// Extract the information about KeyFrameDictionaries available in the animation stream.
        /// </summary>
        /// <param name="fileFinder">The used file finder.</param>
        /// <param name="animationMetadataStream">The stream used to extract metadata.</param>
        /// <param name="configurationId">The ID of the configuration for which the animation is being loaded.</param>
        /// <param name="forceLoad">Indicates whether to force loading of all KeyFrameDictionaries.</param>
        /// <returns>List of KeyFrameDictionaries which were gathered from the animation stream.</returns>
        private Dictionary<string, IKeyFrameDictionary> GetKeyFrameDictionaries(
            FileFinder fileFinder,
            Stream animationMetadataStream, 
            string configurationId,
            bool forceLoad)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(animationMetadataStream, "animationMetadataStream");
            Precondition.ArgumentNotNull(configurationId, "configurationId");
            Precondition.ArgumentNotEmpty(configurationId, "configurationId");

            KeyFrameDictionaryMetadataCollection metadataCollection =
                GetAnimationsMetadata(m_KnowledgeObjectContext, m_CurrentLoadedVersion, animationMetadataStream);

            //set the obtained version
            m_CurrentLoadedVersion = metadataCollection.MetadataVersion;

            Dictionary<string, IKeyFrameDictionary> keyFrameDictionaries = 
                new Dictionary<string, IKeyFrameDictionary>();
            //collect delay load setting from context
            bool isAlwaysDelayLoad =
                m_KnowledgeObjectContext.ActiveConfiguration.AnimationManager.AlwaysDelayLoad;
            //for each retrieved metadata create key frame dictionary 
            //and if needed load the key frames.
            foreach (KeyFrameDictionaryMetadata metadata in metadataCollection)
            {   
                KeyFrameDictionary keyFrameDictionary =
                    new KeyFrameDictionary(m_KnowledgeObjectContext.EventHubKey);
                keyFrameDictionary.CopyMetadataFrom(metadata);
                Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
                EnsureAnimationDataStreamAvailable(fileFinder, metadata.ID, configurationId);
                if (forceLoad || (!isAlwaysDelayLoad && 
                     keyFrameDictionary.LoadingPreference == AnimationLoadingOption.Default))
                {
                    LoadKeyFrames(fileFinder, keyFrameDictionary, configurationId);
                }

                keyFrameDictionaries.Add(keyFrameDictionary.ID, keyFrameDictionary);
            }

            return keyFrameDictionaries;
        }

        /// <summary>
        /// Extract the information about KeyFrameDictionaries available in the animation stream.
        /// </summary>
        /// <param name="context">Current context</param>
        /// <param name="currentVersion">The current engine version</param>
        /// <param name="animationStream">The stream used to extract metadata.</param>
        /// <returns>List of KeyFrameDictionaries which were gathered from the animation stream.</returns>
        /// <exception cref="PrecondtitionException">invalid animationStream == null.</exception>
        private static KeyFrameDictionaryMetadataCollection GetAnimationsMetadata(
            IKnowledgeObjectContext context,
            Version currentVersion,
            Stream animationStream)
        {
            Precondition.ArgumentNotNull(animationStream, "animationStream");

            AnimationDataContext dataContext = new AnimationDataContext(context, currentVersion);
            BinaryFormatter formater =
                new BinaryFormatter(null, new System.Runtime.Serialization.StreamingContext(
                    System.Runtime.Serialization.StreamingContextStates.All, dataContext));
            formater.Binder = new BinaryCOMBinder();

            KeyFrameDictionaryMetadataCollection animationsData = 
                formater.Deserialize(animationStream) as KeyFrameDictionaryMetadataCollection;

            return animationsData;
        }

        /// <summary>
        /// Occurs when animations are loaded.
        /// </summary>
        /// <param name="loadedAnimations">Loaded animations.</param>
        private void OnDataReferenceLoaded(object loadedAnimations)
        {
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                RallaLia.PKM.Framework.Events.DataReferenceLoaded.Arguments.Values arguments =
                    new RallaLia.PKM.Framework.Events.DataReferenceLoaded.Arguments.Values(AnimationManager.ANIMATION_XML_NAME, 
                    loadedAnimations, null, m_KnowledgeObjectContext);
                RallaLia.PKM.Framework.Events.DataReferenceLoaded.Arguments argument =
                    new RallaLia.PKM.Framework.Events.DataReferenceLoaded.Arguments(arguments);
                eventHub.Events[typeof(RallaLia.PKM.Framework.Events.DataReferenceLoaded)].Invoke((object)this, argument);
            }
        }
        #endregion

        #region Fields

        private static readonly string ConfigurationExceptionDataKey =
            "[AnimationDataLoader] Configuration";
        private static readonly string AnimationVersionExceptionDataKey =
            "[AnimationDataLoader] Animation Metadata Version";

        #endregion
    }
}
