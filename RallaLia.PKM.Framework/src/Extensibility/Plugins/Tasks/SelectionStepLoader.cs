/*
 * Loader plugin that rebuilds a saved selection step. Load reads nothing from the XML node and
 * returns a new, empty SelectionStep on the host's context, which matches the saver writing no
 * content for this step type. Initialize must run before Load, and after Dispose clears the host,
 * Load's host precondition no longer holds.
 */
using System;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using System.Xml.XPath;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
    internal class SelectionStepLoader : PluginBase, ITaskStepLoader
    {
        #region Constructors

        public SelectionStepLoader()
        {
            m_ID = PluginID;
            m_Name = PluginName;
            m_Version = PluginVersion;
        }

        #endregion

        #region ITaskStepLoader Members

        /// <summary>
        /// This string is how the loader is matched to saved steps, so it returns the same value as
        /// SelectionStep.
        /// </summary>
        public string StepType
        {
            get { return SelectionStep.SelectionStepType; }
        }

        /// <summary>
        /// stepNode is not read, so any parts stored with the step are not restored here.
        /// </summary>
        public ITaskStep Load(XPathNavigator stepNode)
        {
            Precondition.ObjectNotNull(m_Host, "m_Host");

            return new SelectionStep(m_Host.Context);
        }

        #endregion

        #region IPlugin Members

        public override void Initialize(IHost host)
        {
            Precondition.ArgumentNotNull(host, "host");

            m_Host = host;
        }

        public void Dispose()
        {
            m_Host = null;
        }

        #endregion

        #region Private Fields

        private IHost m_Host;

        #endregion

        #region Static Fields

        private static readonly Guid PluginID = new Guid("0B6AA38C-CEA1-42ef-8908-E3F5E4C29039");
        private static readonly string PluginName = SelectionStep.SelectionStepType + "Loader";
        private static readonly Version PluginVersion = new Version(1, 0);

        #endregion
    }
}
