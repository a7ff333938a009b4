/*
 * Keeps the APK signer's per-user settings in one shared instance, reached through Default, whose
 * five string properties each read and write the base class's indexer under their own name. Each
 * value starts from its DefaultSettingValue attribute, and a set changes it in memory.
 */
namespace DrataZo.Properties
{
    /// <summary>
    /// The APK signer's remembered keystore, key and tool paths (per user, saved with Save()).
    /// KeystorePath may hold %VARIABLES%; it starts as a keystore in the user's profile folder.
    /// </summary>
    internal sealed partial class Android : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized returns a wrapper that locks every read and write, so this single instance
        /// can be used from any thread.
        /// </summary>
        private static Android defaultInstance = ((Android)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Android())));

        public static Android Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("%USERPROFILE%\\DrataZo.keystore")]
        public string KeystorePath
        {
            // The indexer key must match the property name exactly, because the base class finds
            // the setting by that name; a misspelled key throws SettingsPropertyNotFoundException
            // instead of returning a value.
            get { return ((string)(this["KeystorePath"])); }
            set { this["KeystorePath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KeyName
        {
            get { return ((string)(this["KeyName"])); }
            set { this["KeyName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string KeytoolPath
        {
            get { return ((string)(this["KeytoolPath"])); }
            set { this["KeytoolPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string JarsignerPath
        {
            get { return ((string)(this["JarsignerPath"])); }
            set { this["JarsignerPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ZipalignPath
        {
            get { return ((string)(this["ZipalignPath"])); }
            set { this["ZipalignPath"] = value; }
        }
    }
}
