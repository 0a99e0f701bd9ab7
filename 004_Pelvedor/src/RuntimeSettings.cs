using System;
using System.Collections.Generic;
using System.Globalization;

namespace Pelvedor
{
    /// <summary>
    /// Values the runtime keeps for the items of the applications, such as authorization parameters.
    /// A value is kept in the settings of the application in front, under "kind/item id/id"; shared
    /// values (and values saved while no application is in front) are kept for all applications.
    /// </summary>
    internal static class RuntimeSettings
    {
        static readonly Dictionary<string, string> sharedSettings = new Dictionary<string, string>();

        static string Key(Guid id, Guid itemId, RuntimeSettingKind kind) =>
            string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", kind, itemId, id);

        /// <summary>
        /// Saves the value; null removes it. The value type (e.g. the input parameter type) is kept
        /// with the value as "type:value".
        /// </summary>
        internal static void Save(Guid id, Guid itemId, RuntimeSettingKind kind, object value, int valueType, bool shared = false)
        {
            var settings = shared ? sharedSettings : ApplicationInfo.Current?.Settings ?? sharedSettings;
            var key = Key(id, itemId, kind);
            lock (settings)
            {
                if (value == null)
                {
                    settings.Remove(key);
                }
                else
                {
                    settings[key] = valueType.ToString(CultureInfo.InvariantCulture) + ":" + Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
