/*
 * Reads the Flows XML layout into FlowData objects, using the element and attribute names shared
 * through FlowDataPersistenceBase. Parse loads the stream into an XPathDocument and yields one
 * FlowData per Flow element. ParseFlow reads the flow's attributes, its Edge elements through
 * ParseEdge and ParsePoint3DData, and an optional VisualizationStyle through
 * ParseVisualizationStyle and the attribute helpers. Required parts that are missing or malformed
 * throw, while absent optional parts keep the defaults set by the FlowData and EdgeData
 * constructors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml.XPath;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Core.DataTransport
{
    /// <summary>
    /// Responsible for parsing a collection of <see cref="FlowData"/> from the specified <see cref="Stream"/>.
    /// </summary>
    public sealed class FlowDataParser : FlowDataPersistenceBase
    {
        /// <summary>
        /// Parses the flow data contained in the specified <paramref name="stream"/>.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> that contains XML-serialized flow data.</param>
        /// <returns>Returns the collection of parsed <see cref="FlowData"/>.</returns>
        public IEnumerable<FlowData> Parse(Stream stream)
        {
            // Parse is an iterator, so this check and all reading run only when the result is
            // first enumerated, and each enumeration parses the stream again.
            Precondition.ArgumentNotNull(stream, nameof(stream));

            XPathDocument flowsDocument = new XPathDocument(stream);
            XPathNavigator flowsDocumentNavigator = flowsDocument.CreateNavigator();
            // Selects each Flow element directly under a root Flows element, in document order; a
            // root with any other name yields nothing.
            string flowsXPath = FlowsElementName + "/" + FlowElementName;
            foreach (XPathNavigator flowNavigator in flowsDocumentNavigator.Select(flowsXPath))
            {
                yield return ParseFlow(flowNavigator);
            }
        }

        private static FlowData ParseFlow(XPathNavigator navigator)
        {
            // A missing id arrives as an empty string, which the Guid constructor rejects with a
            // FormatException.
            Guid id = new Guid(navigator.GetAttribute(FlowIDAttributeName, string.Empty));
            string name = navigator.GetAttribute(FlowNameAttributeName, string.Empty);

            // An empty or missing name fails the FlowData constructor's ArgumentNotEmpty
            // precondition.
            FlowData flowData = new FlowData(id, name);

            string edgesXPath = EdgesElementName + "/" + EdgeElementName;
            // Edges keep their document order, which FlowDataMapper later uses as the order in
            // which it appends vertices; a flow with no Edges element gets an empty list.
            foreach (XPathNavigator edgeNavigator in navigator.Select(edgesXPath))
            {
                flowData.EdgeDatas.Add(ParseEdge(edgeNavigator));
            }

            XPathNavigator visualizationStyleNavigator = navigator.SelectSingleNode(VisualizationStyleElementName);
            // Without this element the flow keeps the all-null style data created by the FlowData
            // constructor.
            if (visualizationStyleNavigator != null)
            {
                ParseVisualizationStyle(visualizationStyleNavigator, flowData.VisualizationStyleData);
            }

            return flowData;
        }

        private static EdgeData ParseEdge(XPathNavigator navigator)
        {
            XPathNavigator endLocationNavigator = navigator.SelectSingleNode(EdgeEndLocationElementName);
            if (endLocationNavigator == null)
            {
                throw new Exception($"{EdgeElementName} elements must include a single {EdgeEndLocationElementName} child element.");
            }

            EdgeData edgeData = new EdgeData
            {
                EndLocation = ParsePoint3DData(endLocationNavigator)
            };

            XPathNavigator visualizationStyleNavigator = navigator.SelectSingleNode(VisualizationStyleElementName);
            if (visualizationStyleNavigator != null)
            {
                ParseVisualizationStyle(visualizationStyleNavigator, edgeData.VisualizationStyleData);
            }

            return edgeData;
        }

        private static Point3DData ParsePoint3DData(XPathNavigator navigator)
        {
            string xValue = navigator.GetAttribute(PointXAttributeName, string.Empty);
            string yValue = navigator.GetAttribute(PointYAttributeName, string.Empty);
            string zValue = navigator.GetAttribute(PointZAttributeName, string.Empty);

            return new Point3DData
            {
                X = Convert.ToDouble(xValue, CultureInfo.InvariantCulture),
                Y = Convert.ToDouble(yValue, CultureInfo.InvariantCulture),
                Z = Convert.ToDouble(zValue, CultureInfo.InvariantCulture)
            };
        }

        private static void ParseVisualizationStyle(XPathNavigator navigator, FlowVisualizationStyleData visualizationStyleData)
        {
            XPathNavigator indicatorStyleNavigator = navigator.SelectSingleNode(IndicatorStyleElementName);
            if (indicatorStyleNavigator == null)
            {
                throw new Exception($"Visualization style elements must include a single {IndicatorStyleElementName} child element.");
            }

            XPathNavigator colorNavigator = indicatorStyleNavigator.SelectSingleNode(ColorElementName);
            // All four fields are overwritten, so a missing Color child or a missing attribute
            // sets that field to null.
            visualizationStyleData.IndicatorColor = colorNavigator == null ? (Color?)null : ParseColor(colorNavigator);
            visualizationStyleData.IndicatorScale = GetDoubleAttribute(indicatorStyleNavigator, IndicatorScaleAttributeName);
            visualizationStyleData.IndicatorSpacing = GetDoubleAttribute(indicatorStyleNavigator, IndicatorSpacingAttributeName);
            visualizationStyleData.IndicatorSpeed = GetDoubleAttribute(indicatorStyleNavigator, IndicatorSpeedAttributeName);
        }

        private static Color ParseColor(XPathNavigator navigator)
        {
            byte r = GetByteAttribute(navigator, ColorRAttributeName);
            byte g = GetByteAttribute(navigator, ColorGAttributeName);
            byte b = GetByteAttribute(navigator, ColorBAttributeName);

            // The three-argument FromArgb gives a fully opaque color, since no alpha value is
            // stored.
            return Color.FromArgb(r, g, b);
        }

        private static byte GetByteAttribute(XPathNavigator navigator, string attributeName)
        {
            string rValue = navigator.GetAttribute(attributeName, string.Empty);
            if (string.IsNullOrEmpty(rValue))
            {
                throw new InvalidOperationException("Attribute missing: " + attributeName);
            }
            // Convert.ToByte accepts only 0 to 255, so r="256" throws an OverflowException; unlike
            // the double attributes, it parses with the current culture.
            return Convert.ToByte(rValue);
        }

        private static double? GetDoubleAttribute(XPathNavigator navigator, string attributeName)
        {
            string xValue = navigator.GetAttribute(attributeName, string.Empty);
            // An absent or empty attribute means no value: speed="" gives null, while speed="2.5"
            // gives 2.5.
            return string.IsNullOrEmpty(xValue) ? (double?)null : Convert.ToDouble(xValue, CultureInfo.InvariantCulture);
        }
    }
}
