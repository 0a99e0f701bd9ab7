using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Pelvedor.Scripting
{
    /// <summary>
    /// Tells the script side that a scriptable property of an object changed: the value is kept under
    /// the property's script name (its ScriptProperty attribute, else its own name), where scripts read
    /// it back, and PropertyChanged is raised.
    /// </summary>
    internal static class ScriptingWrapper
    {
        static readonly ConditionalWeakTable<object, Dictionary<string, object>> values = new ConditionalWeakTable<object, Dictionary<string, object>>();

        /// <summary>
        /// Raised with the owner, the script name of the property and its new value.
        /// </summary>
        internal static event Action<object, string, object> PropertyChanged;

        /// <summary>
        /// Called from a property's setter; the property is the calling member unless named.
        /// </summary>
        internal static void SetProperty(object owner, object value, [CallerMemberName] string propertyName = null)
        {
            if (owner == null || propertyName == null)
                return;

            var name = ScriptName(owner.GetType(), propertyName);
            var properties = values.GetOrCreateValue(owner);
            lock (properties)
                properties[name] = value;

            PropertyChanged?.Invoke(owner, name, value);
        }

        /// <summary>
        /// The value last set for the script name on the owner; null when none was set.
        /// </summary>
        internal static object GetProperty(object owner, string scriptName)
        {
            Dictionary<string, object> properties;
            if (owner == null || scriptName == null || !values.TryGetValue(owner, out properties))
                return null;

            object value;
            lock (properties)
                return properties.TryGetValue(scriptName, out value) ? value : null;
        }

        static string ScriptName(Type type, string propertyName)
        {
            var property = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var attribute = property?.GetCustomAttributes(typeof(ScriptPropertyAttribute), true).OfType<ScriptPropertyAttribute>().FirstOrDefault();
            return attribute != null ? attribute.PropertyName : propertyName;
        }
    }
}
