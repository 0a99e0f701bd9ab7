namespace Pelvedor
{
    /// <summary>
    /// Switches of the runtime environment, read from the settings of the application in front.
    /// </summary>
    internal static class EnvironmentSettings
    {
        /// <summary>
        /// True when the application's setting "HasSharedDataModel" is true: its authorization
        /// parameters are shared with the other applications.
        /// </summary>
        internal static bool HasSharedDataModel
        {
            get
            {
                var settings = ApplicationInfo.Current?.Settings;
                string text;
                bool value;
                return settings != null && settings.TryGetValue("HasSharedDataModel", out text) && bool.TryParse(text, out value) && value;
            }
        }
    }
}
