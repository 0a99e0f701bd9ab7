using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Values of parameters by name, kept in memory; a name without a value reads as null.
    /// </summary>
    internal class ParameterValues
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal object this[string name]
        {
            get
            {
                lock (this.values)
                {
                    object value;
                    return name != null && this.values.TryGetValue(name, out value) ? value : null;
                }
            }
            set
            {
                lock (this.values)
                {
                    this.values[name] = value;
                }
            }
        }

        /// <summary>
        /// Drops the value of the given name.
        /// </summary>
        internal void Clear(string name)
        {
            lock (this.values)
            {
                this.values.Remove(name);
            }
        }

        /// <summary>
        /// Takes over the given values; values of other names are kept.
        /// </summary>
        internal void Load(IDictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                return;
            }
            lock (this.values)
            {
                foreach (var parameter in parameters)
                {
                    this.values[parameter.Key] = parameter.Value;
                }
            }
        }
    }
}
