using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using RallaLia.PKM.Diagnostics;
using System.Globalization;

namespace RallaLia.PKM.Extension.ARExporter.Flows
{
    /// <summary>
    /// Creates in xml in memory out any collection of FlowState objects
    /// </summary>
    public class FlowStateListWriter : FlowStateListPersistenceBase
    {
        /// <summary>
        /// Writes a xml document using any set of FlowState objects
        /// </summary>
        /// <param name="flowStates">A collection of FlowState objects</param>
        /// <param name="stream">A stream in which to write the xml document</param>
        public void Write(IEnumerable<FlowState> flowStates, Stream stream)
        {
            Precondition.ArgumentNotNull(flowStates, "flowStates");
            Precondition.ArgumentNotNull(stream, "stream");

            // Always writes a FlowStates root, so an empty sequence gives a valid empty document.
            XmlDocument document = new XmlDocument();
            XmlElement rootElement = document.CreateElement(FlowStatesElementName);
            document.AppendChild(rootElement);

            foreach (FlowState flowState in flowStates)
            {
                rootElement.AppendChild(XmlElementFrom(flowState, document));
            }

            // The stream is left at its end after saving; a caller reading it back must rewind
            // first.
            document.Save(stream);
        }

        /// <summary>
        /// Generates a FlowState xml element from a FlowState object
        /// </summary>
        /// <param name="flowState">A FlowState object to be serialzed to xml</param>
        /// <param name="document">A document in which to put the resultant xml (if the flows state already has an xml element created, it must be added to this document)</param>
        /// <returns>An xml element</returns>
        private static XmlElement XmlElementFrom(FlowState flowState, XmlDocument document)
        {
            XmlElement element = document.CreateElement(FlowStateElementName);

            element.SetAttribute(FlowIdAttributeName, flowState.FlowId);
            // Invariant culture keeps the number format readable by XmlConvert when it is parsed
            // again.
            element.SetAttribute(FlowStateTypeAttributeName, Convert.ToInt32(flowState.FlowType).ToString(CultureInfo.InvariantCulture));
            // The flow name is never written; it is looked up again from the flows when loading.
            element.SetAttribute(FlowDisplayOrderAttributeName, Convert.ToInt32(flowState.DisplayOrder).ToString(CultureInfo.InvariantCulture));            

            return element;
        }
    }
}
