/*
 * Defines the task step that selects parts. It is a TaskStepBase subclass that only sets its step
 * type and supplies its clone, icon and verb. The selected parts live in the inherited Parts
 * collection. Each member throws ObjectDisposedException with an empty message once m_IsDisposed
 * is set.
 */
using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Resources.Strings;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    public class SelectionStep : TaskStepBase
    {
        #region Constructors

        public SelectionStep(IKnowledgeObjectContext context)
            : base(context)
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(String.Empty);
            }

            // Loaders, savers and creators match steps by this type string, so it must equal
            // SelectionStepType.
            m_StepType = SelectionStepType;
        }

        #endregion

        #region TaskStepBase Members

        /// <summary>
        /// Builds a fresh step on the same context and lets the base CloneProperties copy the
        /// shared state, including the parts, onto it.
        /// </summary>
        public override RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep Clone()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException(String.Empty);
            }

            Precondition.ObjectNotNull(m_Context, "m_Context");

            RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep clone = new SelectionStep(m_Context);
            CloneProperties(clone);
            return clone;
        }

        public override Image Icon
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                // The icon is read from an embedded resource by its full manifest name, so moving
                // or renaming the image changes this path.
                return GetEmbeddedImage(SelectionStepIconPath);
            }
        }

        public override string Verb
        {
            get
            {
                if (m_IsDisposed)
                {
                    throw new ObjectDisposedException(String.Empty);
                }

                // The verb text comes from the localized string resources.
                return StringsResources.SelectStepVerb;
            }
        }

        #endregion

        #region Static Fields

        public static readonly string SelectionStepType = "Selection";
        private static readonly string SelectionStepIconPath = "RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Selection.Selection_Step.png";

        #endregion
    }
}
