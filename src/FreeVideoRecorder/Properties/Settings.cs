namespace FreeVideoRecorder.Properties
{
    /// <summary>
    /// The user's settings: where the overlay was last, and the key that stops a recording
    /// (Ctrl+Shift+S by default).
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100, 100")]
        public global::System.Drawing.Point lastSnipPoint
        {
            get { return ((global::System.Drawing.Point)(this["lastSnipPoint"])); }
            set { this["lastSnipPoint"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("640, 480")]
        public global::System.Drawing.Size lastSnipSize
        {
            get { return ((global::System.Drawing.Size)(this["lastSnipSize"])); }
            set { this["lastSnipSize"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("196691")]
        public int hotkey
        {
            get { return ((int)(this["hotkey"])); }
            set { this["hotkey"] = value; }
        }
    }
}
