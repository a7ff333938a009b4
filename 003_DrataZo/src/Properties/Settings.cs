namespace DrataZo.Properties
{
    /// <summary>
    /// The editor's fixed settings: project format versions and the addresses it opens or calls.
    /// Pages open on the product's site; the servers the editor calls (sign-in, publishing) point
    /// at this machine, as the code names no address for them.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The newest project format (major.minor) this editor reads and writes.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0")]
        public string PGFVersion
        {
            get { return ((string)(this["PGFVersion"])); }
        }

        /// <summary>
        /// The editor version sent with a published project.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0")]
        public string GsPublishVersion
        {
            get { return ((string)(this["GsPublishVersion"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.dratazo.com/")]
        public string GSURLHelp
        {
            get { return ((string)(this["GSURLHelp"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://cookbook.dratazo.com")]
        public string URLCookbook
        {
            get { return ((string)(this["URLCookbook"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://cookbook.dratazo.com")]
        public string GSURLCustomCollisionsDoc
        {
            get { return ((string)(this["GSURLCustomCollisionsDoc"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.dratazo.com/feedback/")]
        public string GSURLBugReport
        {
            get { return ((string)(this["GSURLBugReport"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.dratazo.com/")]
        public string URLPricing
        {
            get { return ((string)(this["URLPricing"])); }
        }

        /// <summary>
        /// Host of the published games' pages ("https://" + host + "/games/").
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("www.dratazo.com")]
        public string PublishDomain
        {
            get { return ((string)(this["PublishDomain"])); }
        }

        /// <summary>
        /// Host of the upload server ("https://" + host + "/gameproj"): this machine.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string PublishApiDomain
        {
            get { return ((string)(this["PublishApiDomain"])); }
        }

        /// <summary>
        /// Scheme and host of the sign-in server: the stand-in on this machine.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8087")]
        public string GSAuthAPIDomain
        {
            get { return ((string)(this["GSAuthAPIDomain"])); }
        }

        /// <summary>
        /// Sign-in path under GSAuthAPIDomain.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("signin")]
        public string SignInURL
        {
            get { return ((string)(this["SignInURL"])); }
        }

        /// <summary>
        /// Licence check (heartbeat) path under GSAuthAPIDomain.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("check")]
        public string CheckURL
        {
            get { return ((string)(this["CheckURL"])); }
        }
    }
}
