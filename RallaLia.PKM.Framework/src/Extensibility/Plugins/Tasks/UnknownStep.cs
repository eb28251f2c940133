/*
 * Provides a fallback task step whose type is the fixed name "Unknown", whose verb comes from
 * localized string resources, and whose clone is a new instance on the same context with
 * properties copied over by the base class.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.Resources.Strings;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Unknown Step Base
    /// </summary>
    public class UnknownStep : TaskStepBase
    {
        #region Types

        /// <summary>
        /// Unknown Step Type Name
        /// </summary>
        public static readonly string UnknownStepType = "Unknown";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">Context</param>
        public UnknownStep( IKnowledgeObjectContext context )
            : base( context )
        {
            // Set after the base constructor runs, so every instance, clones included, reports the
            // Unknown type name.
            m_StepType = UnknownStep.UnknownStepType;
        }

        #endregion

        /// <summary>
        /// Verb
        /// </summary>
        public override string Verb
        {
            get
            {
                return StringsResources.UnknownStepVerb;
            }
        }

        /// <summary>
        /// Clones the current object.
        /// </summary>
        /// <returns>The cloned object.</returns>
        public override ITaskStep Clone()
        {
            // The new instance's constructor needs this step's context, so a null context is
            // rejected before anything is built.
            Precondition.ObjectNotNull( m_Context, "m_Context" );
            ITaskStep clone = new UnknownStep( m_Context );
            // The base class's CloneProperties carries this step's property values onto the new
            // instance, which starts with only its type set.
            CloneProperties( clone );
            return clone;
        }
    }
}
