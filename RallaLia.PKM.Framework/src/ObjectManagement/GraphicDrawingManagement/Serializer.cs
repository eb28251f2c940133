/*
 * Turns graphic drawings into XML and back, and maps enum values to the names given by their
 * XmlEnum attributes. Serialize chooses by the drawing's type: callout boxes, or interfaces
 * wrapping one, are written through CalloutBoxLifetimeManager, and outline drawings write
 * themselves. Deserialize reads the className attribute of a GraphicDrawing element, builds the
 * matching shape with a placeholder rectangle and lets it read its own values. Callout boxes are
 * looked up rather than created. The enum maps share one static cache that is filled per enum type
 * on first miss.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
    public class Serializer
    {
        #region Member variables

        /// <summary>
        /// Maps each cached enum value to its XmlEnum name. Keys are boxed enums, and Enum equality
        /// compares type as well as value, so equal numbers from different enum types do not
        /// collide.
        /// </summary>
        static private Dictionary<Enum, string> m_EnumXmlStringCache;

        #endregion

        #region Xml name defination

        /// <summary>
        /// Element and attribute names used in the XML.
        /// </summary>
        static internal class XmlName
        {
            public static readonly string GraphicDrawingTag = "GraphicDrawing";

            public static readonly string ClassName = "className";

            public static readonly string X = "x";
            public static readonly string Y = "y";
            public static readonly string CenterOffsetX = "centerOffsetX";
            public static readonly string CenterOffsetY = "centerOffsetY";
            public static readonly string Width = "width";
            public static readonly string Height = "height";

            public static readonly string FillColor = "fillColor";
            public static readonly string OutlineColor = "outlineColor";
            public static readonly string OutlineWidth = "outlineWidth";
            public static readonly string RotationDegree = "rotationDegree";
            public static readonly string OutlinePenDashStyle = "outlinePenDashStyle";
            public static readonly string IsArrowLine = "isArrowLine";
            public static readonly string IsBorderedLine = "isBorderedLine";
            public static readonly string Direction = "lineDirection";

            public static readonly string CalloutId = "id";
            public static readonly string AssociatedPartId = "partId";
            public static readonly string TargetVoxelX = "targetVoxelX";
            public static readonly string TargetVoxelY = "targetVoxelY";
            public static readonly string TargetVoxelZ = "targetVoxelZ";
            public static readonly string OffsetFromTargetX = "offsetFromTargetX";
            public static readonly string OffsetFromTargetY = "offsetFromTargetY";
            public static readonly string ConnectionPointX = "connectionPointX";
            public static readonly string ConnectionPointY = "connectionPointY";
        }

        /// <summary>
        /// Values stored in the className attribute, one per supported drawing kind.
        /// </summary>
        static internal class ClassName
        {
            public const string RectangleClass = "DrawingRectangle";
            public const string EllipseClass = "DrawingEllipse";
            public const string BlockArrowClass = "DrawingBlockArrow";
            public const string LineClass = "DrawingLine";
            public const string CalloutBoxClass = "CalloutBox";

            /// <summary>
            /// The checks run in the order shown and the first match wins, so a type assignable to
            /// more than one listed type gets the earliest name. A type matching none fails the
            /// invariant check and, if that returns, yields null.
            /// </summary>
            public static string DrawingTypeToClassName(Type type)
            {
                Precondition.ArgumentNotNull(type, "type");
                Precondition.Argument(typeof(IGraphicDrawing).IsAssignableFrom(type),
                    "Type must be derived from IGraphicDrawing class.");

                if (typeof(Rectangle2D).IsAssignableFrom(type))
                    return RectangleClass;
                if (typeof(Ellipse2D).IsAssignableFrom(type))
                    return EllipseClass;
                if (typeof(BlockArrow2D).IsAssignableFrom(type))
                    return BlockArrowClass;
                if (typeof(Line2D).IsAssignableFrom(type))
                    return LineClass;
                if (typeof(ICalloutBox).IsAssignableFrom(type))
                    return CalloutBoxClass;

                Invariant.Check(false, "Unsupported shape.");
                return null;
            }
        }
        /// <summary>
        /// Placeholder bounds given to new shapes in Deserialize; each shape's own Deserialize then
        /// reads its stored values.
        /// </summary>
        static private readonly Rectangle DefaultSizeRectangle = new Rectangle
            (0, 0, 100, 100);
        #endregion

        #region Public serialization methods

        /// <summary>
        /// Walks the enum's values in order, filling the cache for that enum type when a value is
        /// missing. It returns the first value whose XmlEnum name equals xmlString exactly,
        /// case-sensitive, or null when none matches. Null or empty input is rejected before any
        /// lookup.
        /// </summary>
        static internal Enum GetEnumFromXmlString(string xmlString, Type enumType)
        {
            Precondition.ArgumentNotNull(xmlString, "xmlString");
            Precondition.ArgumentNotEmpty(xmlString, "xmlString");
            Precondition.ArgumentNotNull(enumType, "enumType");

            foreach (Enum enumValue in Enum.GetValues(enumType))
            {
                if (m_EnumXmlStringCache == null || !m_EnumXmlStringCache.ContainsKey(enumValue))
                {
                    CacheEnumMembers(enumType);
                }
                if (m_EnumXmlStringCache[enumValue] == xmlString)
                {
                    return enumValue;
                }
            }

            return null;
        }

        static internal string GetXmlString(Enum enumValue)
        {
            // A miss caches every member of the value's enum type at once, so later lookups of
            // that type hit.
            if (m_EnumXmlStringCache == null || !m_EnumXmlStringCache.ContainsKey(enumValue))
            {
                CacheEnumMembers(enumValue.GetType());
            }

            return m_EnumXmlStringCache[enumValue];
        }

        static public void Serialize(IGraphicDrawing drawing, XmlElement xmlElement)
        {
            Precondition.ArgumentNotNull(drawing, "drawing");
            Precondition.ArgumentNotNull(xmlElement, "xmlElement");

            // The user-interface check comes before the plain ICalloutBox check so that its
            // underlying Model is what gets written.
            if (drawing is ICalloutBoxUserInterface)
            {
                CalloutBoxLifetimeManager.WriteToDrawingXml((drawing as ICalloutBoxUserInterface).Model, xmlElement);
            }
            else if (drawing is ICalloutBox)
            {
                CalloutBoxLifetimeManager.WriteToDrawingXml(drawing as ICalloutBox, xmlElement);
            }
            else if (drawing is OutlineDrawing)
            {
                (drawing as OutlineDrawing).Serialize(xmlElement);
            }
            else
            {
                // Any other drawing type fails here and nothing is written to xmlElement.
                Invariant.Check(false, "Do not support serialization of this shape.");
            }
        }

        static public IGraphicDrawing Deserialize(XPathNavigator xPathNode,
            IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(xPathNode, "xPathNode");
            Precondition.ArgumentNotNull(context, "context");
            // Only the GraphicDrawing element itself is accepted. The context must be IEventAware
            // so that its EventHubKey can select the event hub handed to each new shape.
            Precondition.Argument(xPathNode.LocalName == XmlName.GraphicDrawingTag,
                "Can only deserialize an GraphicDrawing tag");
            Precondition.Check(context is IEventAware, "Unsupported type");

            EventHub hub = EventHubController.Instance[((IEventAware)context).EventHubKey];
            Invariant.ObjectNotNull(hub, "hub");

            // GetAttribute returns an empty string when the attribute is absent, which matches no
            // case and falls through to the invariant check below.
            string className = xPathNode.GetAttribute(XmlName.ClassName, string.Empty);

            OutlineDrawing drawing = null;
            // The primary viewport's current size is passed to each shape's Deserialize as the
            // resolution.
            Size resolutionSize = new Size(context.PrimaryViewport.Size.Width, context.PrimaryViewport.Size.Height);

            switch (className)
            {
                case ClassName.RectangleClass:
                    drawing = new Rectangle2D(
                        DefaultSizeRectangle,
                        hub);
                    drawing.Deserialize(xPathNode, resolutionSize, context.KnowledgeObject.AvailableParts);
                    return drawing;

                case ClassName.EllipseClass:
                    drawing = new Ellipse2D(
                        DefaultSizeRectangle,
                        hub);
                    drawing.Deserialize(xPathNode, resolutionSize, context.KnowledgeObject.AvailableParts);
                    return drawing;

                case ClassName.BlockArrowClass:
                    drawing = new BlockArrow2D(
                        DefaultSizeRectangle,
                        hub);
                    drawing.Deserialize(xPathNode, resolutionSize, context.KnowledgeObject.AvailableParts);
                    return drawing;

                case ClassName.LineClass:
                    // A line starts with both flags false and LineDirection.None before its own
                    // Deserialize runs.
                    drawing = new Line2D(
                        DefaultSizeRectangle,
                        false,
                        false,
                        LineDirection.None,
                        hub);
                    drawing.Deserialize(xPathNode, resolutionSize, context.KnowledgeObject.AvailableParts);
                    return drawing;

                case ClassName.CalloutBoxClass:
                    // Callout boxes are not built from the XML here; the manager locates one from
                    // the element and the context, and null is returned if it finds none.
                    ICalloutBox calloutBox =
                        CalloutBoxLifetimeManager.FindCalloutBoxFromDrawingXml(xPathNode, context);
                    if (calloutBox != null)
                    {
                        return calloutBox;
                    }
                    return null;
            }

            Invariant.Check(false, "Unrecognized shape.");
            return null;
        }

        #endregion

        #region Private help methods

        /// <summary>
        /// Fills the shared cache for every value of enumType, overwriting entries already present.
        /// Each value's field is found by the name from ToString, and every field must carry an
        /// XmlEnum attribute or the invariant check fails.
        /// </summary>
        static private void CacheEnumMembers(Type enumType)
        {
            Precondition.ArgumentNotNull(enumType, "enumType");
            Precondition.Check(enumType.IsEnum, "Can only cache enum types");

            if (m_EnumXmlStringCache == null)
            {
                m_EnumXmlStringCache = new Dictionary<Enum, string>();
            }
            foreach (Enum enumValue in Enum.GetValues(enumType))
            {
                XmlEnumAttribute attrib = (XmlEnumAttribute)Attribute.GetCustomAttribute
                    (enumType.GetField(enumValue.ToString()), typeof(XmlEnumAttribute), false);
                Invariant.Check(attrib != null, "The enum value doesn't have XmlEnum attribute applied.");

                m_EnumXmlStringCache[enumValue] = attrib.Name;
            }
        }

        #endregion
    }
}
