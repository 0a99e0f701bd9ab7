namespace Pelvedor
{
    /// <summary>
    /// Settings of the application in front by name (its definition file's settings).
    /// </summary>
    internal static class ConfigurationStrings
    {
        internal static bool TryGetValue(string name, out string value)
        {
            value = null;
            var settings = ApplicationInfo.Current?.Settings;
            return settings != null && settings.TryGetValue(name, out value);
        }
    }
}
