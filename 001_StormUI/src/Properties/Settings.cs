/*
 * Holds the per-user settings for server links and for a session handed in by another program, all
 * stored through ApplicationSettingsBase. Changes last only after Save, and Reload rereads the
 * stored values.
 */
using Storm.Base.Helpers;
using System.Configuration;

namespace Storm.UI.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the one instance so its property reads and writes are serialized
        /// across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>Name of the server link in use.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string USER_SERVER_LINK
        {
            get { return ((string)(this["USER_SERVER_LINK"])); }
            set { this["USER_SERVER_LINK"] = value; }
        }

        /// <summary>
        /// Has no default value, so it reads as null until a value is assigned and saved.
        /// </summary>
        [UserScopedSetting]
        public ServerLinkConfigurationSetting SERVER_LINK_USER
        {
            get { return ((ServerLinkConfigurationSetting)(this["SERVER_LINK_USER"])); }
            set { this["SERVER_LINK_USER"] = value; }
        }

        /// <summary>A session handed over by another program, as AuthorizeModel JSON; used once.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string TMP_USER_AUTHORIZED_DATA
        {
            get { return ((string)(this["TMP_USER_AUTHORIZED_DATA"])); }
            set { this["TMP_USER_AUTHORIZED_DATA"] = value; }
        }
    }
}
