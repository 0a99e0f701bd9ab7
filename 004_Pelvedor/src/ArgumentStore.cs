using System;
using System.Collections.Generic;

namespace Pelvedor
{
    internal partial class ArgumentStore : IEnumerable<KeyValuePair<string, object>>
    {
        #region Class Members ===========================================================================================
        private readonly object syncRoot = new object();
        private readonly Dictionary<string, object> argumentsStore = new Dictionary<string, object>();

        /// <summary>
        /// A place for out values that the caller does not need (e.g. a TryParse inside an Assert).
        /// </summary>
        internal static long SuppressedOutVariable;
        #endregion ======================================================================================================

        internal ArgumentStore()
        {
        }

        internal ArgumentStore(ArgumentLocation location)
        {
            this.Location = location;
        }

        /// <summary>
        /// Where the arguments came from.
        /// </summary>
        internal ArgumentLocation Location { get; private set; }

        #region Properties ============================================================================================
        internal object this[string key]
        {
            get
            {
                lock (this.syncRoot)
                {
                    object value;
                    return this.argumentsStore.TryGetValue(key.ToUpper(), out value) ? value : null;
                }
            }
            set
            {
                // The lock guards the dictionary, which is not thread-safe on its own.
                lock (this.syncRoot)
                {
                    // We always change the key to upper case.
                    this.argumentsStore[key.ToUpper()] = value;
                }
            }
        }
        #endregion ======================================================================================================

        internal void SetValue<T>(string key, T value)
        {
            this[key] = value;
        }

        /// <summary>
        /// Enumerates a copy of the arguments, so the store may change while it is read.
        /// </summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            lock (this.syncRoot)
            {
                return new List<KeyValuePair<string, object>>(this.argumentsStore).GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
