/*
 * Serializes FlowData objects into the Flows XML layout that FlowDataParser reads, using names
 * from FlowDataPersistenceBase. Write builds the whole document in memory, one Flow element per
 * FlowData through the XmlElementFrom overloads, and saves it to the stream only at the end.
 * AppendOptionalChild drops elements that have neither attributes nor children. As a result, unset
 * style values and empty edge lists leave no trace in the output and read back as the parser's
 * defaults.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.DataTransport
{
    /// <summary>
    /// Responsible for writing a collection of <see cref="FlowData"/>s to the specified <see cref="Stream"/>.
    /// </summary>
    public sealed class FlowDataWriter : FlowDataPersistenceBase
    {
        /// <summary>
        /// Writes the specified <see cref="FlowData"/> instances to the specified <paramref name="stream"/>.
        /// </summary>
        /// <param name="flowDatas">The collection of <see cref="FlowData"/> instances to write to the <paramref name="stream"/>.</param>
        /// <param name="stream">The destinating stream that will receive the XML-serialized <see cref="FlowData"/> instances.</param>
        public void Write(IEnumerable<FlowData> flowDatas, Stream stream)
        {
            // Unlike the parser's Parse, Write is not an iterator, so these checks fail at the
            // call itself.
            Precondition.ArgumentNotNull(flowDatas, nameof(flowDatas));
            Precondition.ArgumentNotNull(stream, nameof(stream));

            XmlDocument document = new XmlDocument();
            XmlElement flowsElement = document.CreateElement(FlowsElementName);
            // The Flows root is always written, so an empty input saves as an empty Flows element
            // that parses back to no flows.
            document.AppendChild(flowsElement);

            foreach (FlowData flowData in flowDatas)
            {
                flowsElement.AppendChild(XmlElementFrom(flowData, document));
            }

            // Nothing reaches the stream until this single Save, so an exception while building
            // elements leaves the stream untouched.
            document.Save(stream);
        }

        private static XmlElement XmlElementFrom(FlowData flowData, XmlDocument document)
        {
            XmlElement flowElement = document.CreateElement(FlowElementName);
            // Guid.ToString gives the hyphenated form that the parser's Guid constructor reads
            // back.
            flowElement.SetAttribute(FlowIDAttributeName, flowData.Id.ToString());
            flowElement.SetAttribute(FlowNameAttributeName, flowData.Name);

            // Edges comes before VisualizationStyle in the output; the parser looks both up by
            // name, so reading does not depend on this order.
            AppendOptionalChild(flowElement, XmlElementFrom(flowData.EdgeDatas, document));
            AppendOptionalChild(flowElement, XmlElementFrom(flowData.VisualizationStyleData, document));
            
            return flowElement;
        }

        private static XmlElement XmlElementFrom(IEnumerable<EdgeData> edgeDatas, XmlDocument document)
        {
            XmlElement edgesElement = document.CreateElement(EdgesElementName);
            foreach (EdgeData edgeData in edgeDatas)
            {
                edgesElement.AppendChild(XmlElementFrom(edgeData, document));
            }
            // With no edges this element stays empty, and AppendOptionalChild omits it.
            return edgesElement;
        }

        private static XmlElement XmlElementFrom(EdgeData edgeData, XmlDocument document)
        {
            XmlElement edgeElement = document.CreateElement(EdgeElementName);

            // EndLocation is appended unconditionally, even when all three coordinates are zero,
            // because the parser throws for an Edge without one.
            edgeElement.AppendChild(XmlElementFrom(edgeData.EndLocation, EdgeEndLocationElementName, document));
            AppendOptionalChild(edgeElement, XmlElementFrom(edgeData.VisualizationStyleData, document));

            return edgeElement;
        }

        private static XmlElement XmlElementFrom(Point3DData point3DData, string elementName, XmlDocument document)
        {
            XmlElement pointElement = document.CreateElement(elementName);
            // XmlConvert writes culture-independent numbers, so 1.5 is written as "1.5" on any
            // machine, matching the parser's invariant-culture reading.
            pointElement.SetAttribute(PointXAttributeName, XmlConvert.ToString(point3DData.X));
            pointElement.SetAttribute(PointYAttributeName, XmlConvert.ToString(point3DData.Y));
            pointElement.SetAttribute(PointZAttributeName, XmlConvert.ToString(point3DData.Z));
            return pointElement;
        }

        private static XmlElement XmlElementFrom(FlowVisualizationStyleData visualizationStyleData, XmlDocument document)
        {
            XmlElement visualizationStyleElement = document.CreateElement(VisualizationStyleElementName);

            AppendOptionalChild(visualizationStyleElement, XmlElementFromIndicatorStyle(visualizationStyleData, document));

            return visualizationStyleElement;
        }

        private static XmlElement XmlElementFromIndicatorStyle(FlowVisualizationStyleData visualizationStyleData, XmlDocument document)
        {
            XmlElement indicatorStyleElement = document.CreateElement(IndicatorStyleElementName);

            // Each nullable value is written only when set, and the parser turns a missing
            // attribute back into null.
            if (visualizationStyleData.IndicatorScale.HasValue)
            {
                indicatorStyleElement.SetAttribute(IndicatorScaleAttributeName, XmlConvert.ToString(visualizationStyleData.IndicatorScale.Value));
            }

            if (visualizationStyleData.IndicatorSpacing.HasValue)
            {
                indicatorStyleElement.SetAttribute(IndicatorSpacingAttributeName, XmlConvert.ToString(visualizationStyleData.IndicatorSpacing.Value));
            }

            if (visualizationStyleData.IndicatorSpeed.HasValue)
            {
                indicatorStyleElement.SetAttribute(IndicatorSpeedAttributeName, XmlConvert.ToString(visualizationStyleData.IndicatorSpeed.Value));
            }

            if (visualizationStyleData.IndicatorColor.HasValue)
            {
                indicatorStyleElement.AppendChild(XmlElementFrom(visualizationStyleData.IndicatorColor.Value, document));
            }

            return indicatorStyleElement;
        }

        private static XmlElement XmlElementFrom(Color color, XmlDocument document)
        {
            XmlElement colorElement = document.CreateElement(ColorElementName);
            // Alpha is not written, so a translucent color reads back as fully opaque.
            colorElement.SetAttribute(ColorRAttributeName, XmlConvert.ToString(color.R));
            colorElement.SetAttribute(ColorGAttributeName, XmlConvert.ToString(color.G));
            colorElement.SetAttribute(ColorBAttributeName, XmlConvert.ToString(color.B));
            return colorElement;
        }

        private static void AppendOptionalChild(XmlNode parentNode, XmlElement childElement)
        {
            // An IndicatorStyle with no values is dropped, which leaves its VisualizationStyle
            // empty so that it is dropped too. The parser therefore never sees a
            // VisualizationStyle without the IndicatorStyle it requires.
            if (childElement.HasAttributes || childElement.HasChildNodes)
            {
                parentNode.AppendChild(childElement);
            }
        }
    }
}
