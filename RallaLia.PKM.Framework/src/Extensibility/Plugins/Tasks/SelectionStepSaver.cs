/*
 * Saver plugin for selection steps. Save checks that the step, target node and document are
 * present and that the step has the selection type, then returns without adding anything to node.
 * The plugin keeps no host or other state, so Initialize and Dispose do nothing and it can be
 * called before Initialize.
 */
using System;
using System.Xml;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    internal class SelectionStepSaver : PluginBase, ITaskStepSaver
    {
        #region Constructors

        /// <summary>
        /// The name is the selection step type followed by "Saver", the same pattern the loader and
        /// creator use.
        /// </summary>
        public SelectionStepSaver()
        {
            m_ID = PluginID;
            m_Name = PluginName;
            m_Version = PluginVersion;
        }

        #endregion

        #region ITaskStepSaver Members

        public string StepType
        {
            get { return SelectionStep.SelectionStepType; }
        }

        public void Save(ITaskStep taskStep, XmlElement node, XmlDocument document)
        {
            Precondition.ObjectNotNull(taskStep, "action");
            Precondition.ObjectNotNull(node, "node");
            Precondition.ObjectNotNull(document, "document");
            // A step of any other type fails here, so callers must pick the saver whose StepType
            // matches the step.
            Precondition.Check(taskStep.StepType == StepType, "Task step is incorrect type");
        }

        #endregion

        #region IPlugin Members

        public override void Initialize(IHost host)
        {
            //Intentionally left blank
        }

        public void Dispose()
        {
            //Intentionally left blank
        }

        #endregion

        #region Static Fields

        private static readonly Guid PluginID = new Guid("F960F9E2-3FF6-48e5-885D-3A87F1ACAC25");
        private static readonly string PluginName = SelectionStep.SelectionStepType + "Saver";
        private static readonly Version PluginVersion = new Version(1, 0);

        #endregion
    }
}
