using System;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Makes values of a type from their serialized form (e.g. a Guid from its string) through
    /// handlers registered per type.
    /// </summary>
    internal static class DataContractConverter
    {
        static readonly object syncRoot = new object();
        static readonly Dictionary<Type, Func<object, object>> activationHandlers = new Dictionary<Type, Func<object, object>>();

        /// <summary>
        /// A later handler for the same type replaces the earlier one.
        /// </summary>
        internal static void RegisterActivationHandler(Type type, Func<object, object> handler)
        {
            lock (syncRoot)
            {
                activationHandlers[type] = handler;
            }
        }

        /// <summary>
        /// The value made by the type's handler; without a handler, or for a value already of the
        /// type, the value itself.
        /// </summary>
        internal static object Activate(Type type, object value)
        {
            Func<object, object> handler;
            lock (syncRoot)
            {
                if (value == null || type.IsInstanceOfType(value) || !activationHandlers.TryGetValue(type, out handler))
                    return value;
            }
            return handler(value);
        }
    }
}
