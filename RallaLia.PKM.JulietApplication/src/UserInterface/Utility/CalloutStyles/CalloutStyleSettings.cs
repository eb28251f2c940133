/*
 * Persists the callout styles and the default style ID as user-scoped settings through one shared,
 * synchronized instance.
 */
using System.Configuration;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles
{
    /// <summary>
    /// The user settings that keep the callout styles and the default style between sessions.
    /// </summary>
    internal sealed class CalloutStyleSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that access from several threads is serialized.
        /// </summary>
        private static readonly CalloutStyleSettings s_Default = (CalloutStyleSettings)Synchronized(new CalloutStyleSettings());

        public static CalloutStyleSettings Default
        {
            get { return s_Default; }
        }

        /// <summary>
        /// Written as XML by the collection's own IXmlSerializable code.
        /// </summary>
        [UserScopedSetting]
        [SettingsSerializeAs(SettingsSerializeAs.Xml)]
        public CalloutStyleCollection CalloutStyles
        {
            // The indexer key must match the property name; values reach disk only when Save is
            // called on the instance.
            get { return (CalloutStyleCollection)this["CalloutStyles"]; }
            set { this["CalloutStyles"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DefaultStyleID
        {
            get { return (string)this["DefaultStyleID"]; }
            set { this["DefaultStyleID"] = value; }
        }
    }
}
