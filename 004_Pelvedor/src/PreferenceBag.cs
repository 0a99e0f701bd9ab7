using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Values the app keeps for the user while it runs, by name.
    /// </summary>
    internal class PreferenceBag : Dictionary<string, object>
    {
        /// <summary>
        /// The value under the key; the type's default when there is none or it has another type.
        /// </summary>
        internal T GetValue<T>(string key)
        {
            object value;
            return TryGetValue(key, out value) && value is T ? (T)value : default(T);
        }
    }
}
