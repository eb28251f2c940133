/*
 * Writes a Callouts object graph as XML in the urn:rallalia:pkm:callouts namespace, acting as the
 * writer that XmlSerializer uses for that type. Write13_Callouts is the entry point and hands the
 * root to Write12_Callouts, which writes the anchored callouts, then the floating callouts, then
 * the metadata element. Each callout writes its settings as attributes and then its hotspots as
 * child elements. Helper methods turn paddings, rectangles and enum values into attribute strings,
 * and each element written for an object opens with WriteStartElement(…, o, …) and closes with
 * WriteEndElement(o).
 */
namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement {
    using System.Xml;
    using System;
    using System.Xml.Serialization;
    
    
    internal class XmlSerializationWriterCallouts : System.Xml.Serialization.XmlSerializationWriter {
        
        /// <summary>
        /// Writes a whole document: it starts the document, then writes either a nil Callouts
        /// element for a null root or the full tree. Any argument that is neither null nor a
        /// Callouts fails the cast below.
        /// </summary>
        public void Write13_Callouts(object o) {
            WriteStartDocument();
            if ((o == null)) {
                WriteNullTagLiteral("Callouts", "urn:rallalia:pkm:callouts");
                return;
            }
            TopLevelElement();
            // isNullable is true and needType is false, so the root gets no xsi:type and must be
            // exactly a Callouts, not a subclass.
            this.Write12_Callouts("Callouts", "urn:rallalia:pkm:callouts", ((RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Callouts)(o)), true, false);
        }
        
        /// <summary>
        /// The Write methods here share one shape. n and ns name the element, and isNullable
        /// decides whether null becomes an xsi:nil element or nothing at all. needType adds an
        /// xsi:type attribute, and when it is false the object must be exactly the declared type or
        /// an unknown-type exception is thrown.
        /// </summary>
        private void Write12_Callouts(string n, string ns, RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Callouts o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Callouts))) {
                    throw CreateUnknownTypeException(o);
                }
            }
            // Passing o ties this start tag to the WriteEndElement(o) call that closes the same
            // object's element.
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType("Callouts", "urn:rallalia:pkm:callouts");
            }
            // A null array writes no AnchoredCallouts wrapper at all, while an empty array writes
            // an empty wrapper. A null entry inside the array becomes a nil AnchoredCallout
            // element because isNullable is true.
            RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.AnchoredCallout[] a = ((RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.AnchoredCallout[])(o.AnchoredCallouts));
            if ((a != null)) {
                WriteStartElement("AnchoredCallouts", "urn:rallalia:pkm:callouts", null, false);
                for (int i = 0; (i < a.Length); i++) {
                    this.Write4_AnchoredCallout("AnchoredCallout", "urn:rallalia:pkm:callouts", a[i], true, false);
                }
                WriteEndElement();
            }
            // The same rules apply here: the FloatingCallouts wrapper comes after AnchoredCallouts
            // and appears only when the array is not null.
            RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.FloatingCallout[] b = ((RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.FloatingCallout[])(o.FloatingCallouts));
            if ((b != null)) {
                WriteStartElement("FloatingCallouts", "urn:rallalia:pkm:callouts", null, false);
                for (int i = 0; (i < b.Length); i++) {
                    this.Write5_FloatingCallout("FloatingCallout", "urn:rallalia:pkm:callouts", b[i], true, false);
                }
                WriteEndElement();
            }
            // Metadata is written last and with isNullable false, so a null CalloutMetadata leaves
            // the metadata element out entirely rather than writing a nil tag.
            this.Write6_Metadata("metadata", "urn:rallalia:pkm:callouts", ((RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Metadata)(o.CalloutMetadata)), false, false);
            WriteEndElement(o);
        }
        
        private void Write6_Metadata(string n, string ns, RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Metadata o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Metadata))) {
                    throw CreateUnknownTypeException(o);
                }
            }
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType("Metadata", "urn:rallalia:pkm:callouts");
            }
            // The version attribute is the metadata element's only content. A null version string
            // writes no attribute.
            WriteAttribute("version", "", o.version);
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes one floating callout as attributes, followed by its hotspots. The attributes
        /// cover image data, identity, visibility, acknowledgement, text, box size and offset,
        /// colours, border width, margin, style and absolute location. Unlike an anchored callout,
        /// it has no target, fixed-flag or line attributes.
        /// </summary>
        private void Write5_FloatingCallout(string n, string ns, RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.FloatingCallout o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.FloatingCallout))) {
                    throw CreateUnknownTypeException(o);
                }
            }
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType("FloatingCallout", "urn:rallalia:pkm:callouts");
            }
            // The image bytes and the image GUID bytes are written as base64 text.
            WriteAttribute("image", "", FromByteArrayBase64(((byte[])(o.SerializedImage))));
            WriteAttribute("imageGuid", "", FromByteArrayBase64(((byte[])(o.ImageGuid))));
            WriteAttribute("imageName", "", ((string)(o.ImageName)));
            // The alignment is stored by its enum name via ToString, not by its number.
            WriteAttribute("imageAlignment", "", ((string)(o.ImageAlignment.ToString())));
            WriteAttribute("id", "", ((string)(o.ID)));
            WriteAttribute("name", "", ((string)(o.Name)));
            // Booleans go through XmlConvert, so they appear in the XML form true or false.
            WriteAttribute("visibility", "", System.Xml.XmlConvert.ToString(((bool)(o.Visibility))));
            WriteAttribute("isAcknowledgeable", "", System.Xml.XmlConvert.ToString(((bool)(o.IsAcknowledgeable))));
            WriteAttribute("acknowledgeText", "", ((string)(o.AcknowledgeText)));
            WriteAttribute("text", "", ((string)(o.Text)));
            WriteAttribute("calloutBoxSizeWidth", "", System.Xml.XmlConvert.ToString(((int)(o.CalloutBoxSizeWidth))));
            WriteAttribute("calloutBoxSizeHeight", "", System.Xml.XmlConvert.ToString(((int)(o.CalloutBoxSizeHeight))));
            WriteAttribute("calloutBoxCentreOffsetX", "", System.Xml.XmlConvert.ToString(((int)(o.CalloutBoxCentreOffsetX))));
            WriteAttribute("calloutBoxCentreOffsetY", "", System.Xml.XmlConvert.ToString(((int)(o.CalloutBoxCentreOffsetY))));
            // Colours and border width are written as plain integers through XmlConvert, so the
            // text does not depend on the current culture.
            WriteAttribute("BackgroundColor", "", System.Xml.XmlConvert.ToString(((int)(o.BackgroundColor))));
            WriteAttribute("BorderColor", "", System.Xml.XmlConvert.ToString(((int)(o.BorderColor))));
            WriteAttribute("BorderWidth", "", System.Xml.XmlConvert.ToString(((int)(o.BorderWidth))));
            // The margin becomes one comma-separated attribute (see Write2_Padding).
            WriteAttribute("textMargin", "", Write2_Padding(((System.Windows.Forms.Padding)(o.TextMargin))));
            WriteAttribute("CalloutStyleID", "", ((string)(o.CalloutStyleID)));
            WriteAttribute("absoluteLocationX", "", System.Xml.XmlConvert.ToString(((int)(o.AbsoluteCustomLocation.X))));
            WriteAttribute("absoluteLocationY", "", System.Xml.XmlConvert.ToString(((int)(o.AbsoluteCustomLocation.Y))));
            // Hotspots are child elements, so they must be written after every attribute.
            // XmlWriter does not allow attributes once an element's content has started.
            this.Write_Hotspots(o);
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Writes one anchored callout. It has the same leading attributes as a floating callout,
        /// plus its target (part, node and three voxel coordinates), whether it is fixed, and the
        /// width, colour and dash style of its line.
        /// </summary>
        private void Write4_AnchoredCallout(string n, string ns, RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.AnchoredCallout o, bool isNullable, bool needType) {
            if ((o == null)) {
                if (isNullable) {
                    WriteNullTagLiteral(n, ns);
                }
                return;
            }
            if ((needType == false)) {
                System.Type t = o.GetType();
                if ((t != typeof(RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.AnchoredCallout))) {
                    throw CreateUnknownTypeException(o);
                }
            }
            WriteStartElement(n, ns, o, false, null);
            if ((needType == true)) {
                WriteXsiType("AnchoredCallout", "urn:rallalia:pkm:callouts");
            }
            WriteAttribute("image", "", FromByteArrayBase64(((byte[])(o.SerializedImage))));
            WriteAttribute("imageGuid", "", FromByteArrayBase64(((byte[])(o.ImageGuid))));
            WriteAttribute("imageName", "", ((string)(o.ImageName)));
            WriteAttribute("imageAlignment", "", ((string)(o.ImageAlignment.ToString())));
            WriteAttribute("id", "", ((string)(o.ID)));
            WriteAttribute("name", "", ((string)(o.Name)));
            WriteAttribute("visibility", "", System.Xml.XmlConvert.ToString(((bool)(o.Visibility))));
            WriteAttribute("isAcknowledgeable", "", System.Xml.XmlConvert.ToString(((bool)(o.IsAcknowledgeable))));
            WriteAttribute("acknowledgeText", "", ((string)(o.AcknowledgeText)));
            WriteAttribute("text", "", ((string)(o.Text)));
            WriteAttribute("calloutBoxSizeWidth", "", System.Xml.XmlConvert.ToString(((int)(o.CalloutBoxSizeWidth))));
            WriteAttribute("calloutBoxSizeHeight", "", System.Xml.XmlConvert.ToString(((int)(o.CalloutBoxSizeHeight))));
            WriteAttribute("calloutBoxCentreOffsetX", "", System.Xml.XmlConvert.ToString(((int)(o.CalloutBoxCentreOffsetX))));
            WriteAttribute("calloutBoxCentreOffsetY", "", System.Xml.XmlConvert.ToString(((int)(o.CalloutBoxCentreOffsetY))));
            WriteAttribute("BackgroundColor", "", System.Xml.XmlConvert.ToString(((int)(o.BackgroundColor))));
            WriteAttribute("BorderColor", "", System.Xml.XmlConvert.ToString(((int)(o.BorderColor))));
            WriteAttribute("BorderWidth", "", System.Xml.XmlConvert.ToString(((int)(o.BorderWidth))));
            WriteAttribute("textMargin", "", Write2_Padding(((System.Windows.Forms.Padding)(o.TextMargin))));
            // TargetPartID is written under the shorter attribute name partId.
            WriteAttribute("partId", "", ((string)(o.TargetPartID)));
            WriteAttribute("targetNodeId", "", ((string)(o.TargetNodeID)));
            WriteAttribute("targetVoxelX", "", System.Xml.XmlConvert.ToString(((int)(o.TargetVoxelX))));
            WriteAttribute("targetVoxelY", "", System.Xml.XmlConvert.ToString(((int)(o.TargetVoxelY))));
            WriteAttribute("targetVoxelZ", "", System.Xml.XmlConvert.ToString(((int)(o.TargetVoxelZ))));
            WriteAttribute("IsFixed", "", System.Xml.XmlConvert.ToString(((bool)(o.IsFixed))));
            WriteAttribute("LineWidth", "", System.Xml.XmlConvert.ToString(((int)(o.LineWidth))));
            WriteAttribute("LineColor", "", System.Xml.XmlConvert.ToString(((int)(o.LineColor))));
            // The dash style is written by name through Write3_OutlineDashStyle, which throws for
            // values outside its six listed members and so stops the whole write.
            WriteAttribute("LineDashStyle", "", Write3_OutlineDashStyle(((RallaLia.Extensibility.KnowledgeObject.OutlineDashStyle)(o.LineDashStyle))));
            WriteAttribute("CalloutStyleID", "", ((string)(o.CalloutStyleID)));
            WriteAttribute("absoluteLocationX", "", System.Xml.XmlConvert.ToString(((int)(o.AbsoluteCustomLocation.X))));
            WriteAttribute("absoluteLocationY", "", System.Xml.XmlConvert.ToString(((int)(o.AbsoluteCustomLocation.Y))));
            this.Write_Hotspots(o);
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Joins the four sides in the order left, top, right, bottom; for example, new Padding(5,
        /// 10, 5, 10) gives "5,10,5,10".
        /// </summary>
        private string Write2_Padding(System.Windows.Forms.Padding p) {
            string[] values = new String[4];
            values[0] = p.Left.ToString();
            values[1] = p.Top.ToString();
            values[2] = p.Right.ToString();
            values[3] = p.Bottom.ToString();
            return string.Join(",", values);
        }
        
        /// <summary>
        /// Maps each listed OutlineDashStyle member to its name. A value that matches none of them,
        /// such as an integer cast to the enum, throws an invalid-enum-value exception instead of
        /// producing an attribute.
        /// </summary>
        private string Write3_OutlineDashStyle(RallaLia.Extensibility.KnowledgeObject.OutlineDashStyle v) {
            string s = null;
            switch (v) {
                case RallaLia.Extensibility.KnowledgeObject.OutlineDashStyle.Solid: {
                    s = "Solid";
                    break;
                }
                case RallaLia.Extensibility.KnowledgeObject.OutlineDashStyle.Dot: {
                    s = "Dot";
                    break;
                }
                case RallaLia.Extensibility.KnowledgeObject.OutlineDashStyle.Dash: {
                    s = "Dash";
                    break;
                }
                case RallaLia.Extensibility.KnowledgeObject.OutlineDashStyle.DashDot: {
                    s = "DashDot";
                    break;
                }
                case RallaLia.Extensibility.KnowledgeObject.OutlineDashStyle.None: {
                    s = "None";
                    break;
                }
                case RallaLia.Extensibility.KnowledgeObject.OutlineDashStyle.LongDash: {
                    s = "LongDash";
                    break;
                }
                default: {
                    throw CreateInvalidEnumValueException(((long)(v)).ToString(System.Globalization.CultureInfo.InvariantCulture), "RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement.OutlineDashStyle");
                }
            }
            return s;
        }
        
        /// <summary>
        /// Writes the Hotspots wrapper for either kind of callout through their shared
        /// CalloutXmlBase. A null callout or a null Hotspots array writes nothing, while an empty
        /// array writes an empty wrapper.
        /// </summary>
        private void Write_Hotspots(RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.CalloutXmlBase o) {
            if ((o == null)) {
                return;
            }
            RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Hotspot[] o_hotspots = o.Hotspots;
            if ((o_hotspots == null)) {
                return ;
            }
            WriteStartElement("Hotspots", "urn:rallalia:pkm:callouts", null, false);
            for (int i = 0; (i < o_hotspots.Length); i++) {
                this.Write_Hotspot("Hotspot", "urn:rallalia:pkm:callouts", o_hotspots[i], true, false);
            }
            WriteEndElement();
        }
        
        /// <summary>
        /// Writes one Hotspot element; a null entry is skipped without writing any element or nil
        /// tag.
        /// </summary>
        private void Write_Hotspot(string n, string ns, RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.Hotspot o, bool isNullable, bool needType) {
            if ((o == null)) {
                return;
            }
            WriteStartElement(n, ns, o, false, null);
            WriteAttribute("id", "", ((string)(o.ID)));
            WriteAttribute("type", "", this.Write_HotspotType(((RallaLia.Extensibility.KnowledgeObject.HotspotType)(o.Type))));
            // The borderColor attribute is optional and appears only when the nullable colour has
            // a value.
            if ((o.BorderColor != null)) {
                WriteAttribute("borderColor", "", System.Xml.XmlConvert.ToString(((int)(o.BorderColor.Value))));
            }
            // Only a RectangularHotspot gets a rectangle attribute; any other Hotspot type leaves
            // it out.
            if ((o is RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.RectangularHotspot)) {
                WriteAttribute("rectangle", "", this.Write_Rectangle(((System.Drawing.Rectangle)(((RallaLia.PKM.Framework.ObjectManagement.CalloutManagement.Xml.RectangularHotspot)(o)).Rectangle))));
            }
            WriteAttribute("tooltip", "", ((string)(o.Tooltip)));
            WriteAttribute("borderLineWidth", "", System.Xml.XmlConvert.ToString(((int)(o.BorderLineWidth))));
            WriteAttribute("borderLineStyle", "", this.Write3_OutlineDashStyle(((RallaLia.Extensibility.KnowledgeObject.OutlineDashStyle)(o.BorderLineStyle))));
            // Rotation is formatted by XmlConvert, so its text does not depend on the current
            // culture.
            WriteAttribute("rotation", "", System.Xml.XmlConvert.ToString(o.Rotation));
            WriteEndElement(o);
        }
        
        /// <summary>
        /// Joins X, Y, Width and Height with commas; for example, new Rectangle(10, 20, 100, 50)
        /// gives "10,20,100,50".
        /// </summary>
        private string Write_Rectangle(System.Drawing.Rectangle rectangle) {
            string[] values = new String[4];
            values[0] = rectangle.X.ToString();
            values[1] = rectangle.Y.ToString();
            values[2] = rectangle.Width.ToString();
            values[3] = rectangle.Height.ToString();
            return string.Join(",", values);
        }
        
        /// <summary>
        /// Rectangle is the only hotspot type that maps to a name; any other value throws and ends
        /// the write.
        /// </summary>
        private string Write_HotspotType(RallaLia.Extensibility.KnowledgeObject.HotspotType type) {
            string s = null;
            switch (type) {
                case RallaLia.Extensibility.KnowledgeObject.HotspotType.Rectangle: {
                    s = "Rectangle";
                    break;
                }
                default: {
                    throw CreateInvalidEnumValueException(((long)(type)).ToString(System.Globalization.CultureInfo.InvariantCulture), "RallaLia.Extensibility.KnowledgeObject.HotspotType");
                }
            }
            return s;
        }
        
        /// <summary>
        /// Registers no type callbacks, because every method above calls the next one directly.
        /// </summary>
        protected override void InitCallbacks() {
        }
    }
}
