/*
 * Hooks into XML reading of a Template document so that other code is told about each object as it
 * is parsed. Every override first lets the base reader parse its item, then raises the matching
 * event with the result when a handler is attached, and returns the result unchanged. Read is the
 * entry point; handlers must be attached before it is called, because each event is raised only
 * while reading is in progress.
 */
using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate {
    ///<summary>
    /// Provides access to the <see cref="Template"/> serializer. 
    ///</summary>
    internal class MobilizerTemplateReader: MobilizerTemplateSerializer.XmlSerializationReaderTemplate {
        /// <summary>
        /// Each event below is raised from its matching override, after the base reader has
        /// finished building that item. The handler gets the same value that is then returned to
        /// the caller.
        /// </summary>
        public event TemplateDeserializedHandler TemplateDeserialized;
        public event MetadataDeserializedHandler MetadataDeserialized;
        public event AutoScaleDeserializedHandler AutoScaleDeserialized;
        public event ActiveModeDeserializedHandler ActiveModeDeserialized;
        public event ZoomSettingsDeserializedHandler ZoomSettingsDeserialized;
        public event VisualEffectDeserializedHandler VisualEffectDeserialized;
        public event VisualSettingDeserializedHandler VisualSettingDeserialized;
        public event QualityDeserializedHandler QualityDeserialized;
        public event ToolbarButtonDeserializedHandler ToolbarButtonDeserialized;
        public event ModeDeserializedHandler ModeDeserialized;
        public event NonTogglableToolButtonGroupDeserializedHandler NonTogglableToolButtonGroupDeserialized;
        public event ToolButtonDeserializedHandler ToolButtonDeserialized;
        public event ToolButtonGroupDeserializedHandler ToolButtonGroupDeserialized;
        public event ToolbarPushedButtonDeserializedHandler ToolbarPushedButtonDeserialized;
        public event PanelDeserializedHandler PanelDeserialized;
        public event ColorDeserializedHandler ColorDeserialized;

        /// <summary>
        /// The same steps repeat in every override below. First the base method parses the item.
        /// Then the event is raised, but only if a handler is attached, since invoking a null
        /// delegate would throw NullReferenceException. Finally the base result is returned
        /// unchanged, so notification never alters what is read.
        /// </summary>
        protected override Template Read18_Template(bool isNullable, bool checkType) {
            Template ret = base.Read18_Template(isNullable, checkType);
            if (TemplateDeserialized != null) {
                // The handler runs synchronously, before this method returns. An exception thrown
                // by a handler propagates out of this method and through Read, which ends the
                // read.
                TemplateDeserialized(ret);
            }
            return ret;
        }

        protected override Template.Metadata Read17_Metadata(bool isNullable, bool checkType) {
            Template.Metadata ret = base.Read17_Metadata(isNullable, checkType);
            if (MetadataDeserialized != null) {
                MetadataDeserialized(ret);
            }
            return ret;
        }

        protected override AutoScale Read16_AutoScale(bool isNullable, bool checkType) {
            AutoScale ret = base.Read16_AutoScale(isNullable, checkType);
            if (AutoScaleDeserialized != null) {
                AutoScaleDeserialized(ret);
            }
            return ret;
        }

        protected override ActiveMode Read15_ActiveMode(bool isNullable, bool checkType) {
            ActiveMode ret = base.Read15_ActiveMode(isNullable, checkType);
            if (ActiveModeDeserialized != null) {
                ActiveModeDeserialized(ret);
            }
            return ret;
        }

        protected override ZoomSettings Read14_ZoomSettings(bool isNullable, bool checkType) {
            ZoomSettings ret = base.Read14_ZoomSettings(isNullable, checkType);
            if (ZoomSettingsDeserialized != null) {
                ZoomSettingsDeserialized(ret);
            }
            return ret;
        }

        protected override VisualEffect Read13_VisualEffect(bool isNullable, bool checkType) {
            VisualEffect ret = base.Read13_VisualEffect(isNullable, checkType);
            if (VisualEffectDeserialized != null) {
                VisualEffectDeserialized(ret);
            }
            return ret;
        }

        /// <summary>
        /// Unlike the element readers, this override converts a string argument rather than reading
        /// with isNullable and checkType. Its event therefore fires once for each string value that
        /// the base converts.
        /// </summary>
        protected override VisualEffect.VisualSetting Read12_VisualSetting(string s) {
            VisualEffect.VisualSetting ret = base.Read12_VisualSetting(s);
            if (VisualSettingDeserialized != null) {
                VisualSettingDeserialized(ret);
            }
            return ret;
        }

        /// <summary>
        /// Also takes a string, like Read12_VisualSetting. Its event fires once for each converted
        /// Quality value.
        /// </summary>
        protected override VisualEffect.Quality Read11_Quality(string s) {
            VisualEffect.Quality ret = base.Read11_Quality(s);
            if (QualityDeserialized != null) {
                QualityDeserialized(ret);
            }
            return ret;
        }

        protected override ToolbarButton Read10_ToolbarButton(bool isNullable, bool checkType) {
            ToolbarButton ret = base.Read10_ToolbarButton(isNullable, checkType);
            if (ToolbarButtonDeserialized != null) {
                ToolbarButtonDeserialized(ret);
            }
            return ret;
        }

        protected override Mode Read9_Mode(bool isNullable, bool checkType) {
            Mode ret = base.Read9_Mode(isNullable, checkType);
            if (ModeDeserialized != null) {
                ModeDeserialized(ret);
            }
            return ret;
        }

        protected override NonTogglableToolButtonGroup Read8_NonTogglableToolButtonGroup(bool isNullable, bool checkType) {
            NonTogglableToolButtonGroup ret = base.Read8_NonTogglableToolButtonGroup(isNullable, checkType);
            if (NonTogglableToolButtonGroupDeserialized != null) {
                NonTogglableToolButtonGroupDeserialized(ret);
            }
            return ret;
        }

        protected override ToolButton Read5_ToolButton(bool isNullable, bool checkType) {
            ToolButton ret = base.Read5_ToolButton(isNullable, checkType);
            if (ToolButtonDeserialized != null) {
                ToolButtonDeserialized(ret);
            }
            return ret;
        }

        protected override ToolButtonGroup Read7_ToolButtonGroup(bool isNullable, bool checkType) {
            ToolButtonGroup ret = base.Read7_ToolButtonGroup(isNullable, checkType);
            if (ToolButtonGroupDeserialized != null) {
                ToolButtonGroupDeserialized(ret);
            }
            return ret;
        }

        protected override ToolbarPushedButton Read6_ToolbarPushedButton(bool isNullable, bool checkType) {
            ToolbarPushedButton ret = base.Read6_ToolbarPushedButton(isNullable, checkType);
            if (ToolbarPushedButtonDeserialized != null) {
                ToolbarPushedButtonDeserialized(ret);
            }
            return ret;
        }

        protected override Panel Read4_Panel(bool isNullable, bool checkType) {
            Panel ret = base.Read4_Panel(isNullable, checkType);
            if (PanelDeserialized != null) {
                PanelDeserialized(ret);
            }
            return ret;
        }

        /// <summary>
        /// Takes only checkType, with no isNullable, but otherwise follows the same
        /// notify-then-return steps.
        /// </summary>
        protected override Template.Color Read3_Color(bool checkType) {
            Template.Color ret = base.Read3_Color(checkType);
            if (ColorDeserialized != null) {
                ColorDeserialized(ret);
            }
            return ret;
        }

        ///<summary>
        /// Reads a <see cref="Template"/> object from the input file. 
        ///</summary>
        internal Template Read() {
            // The explicit cast throws InvalidCastException if the root object read is not a
            // Template, and passes a null result through as null. Any events raised by the
            // overrides fire while this call runs.
            return ((Template)(Read19_MobilizerTemplate()));
        }
    }
}
