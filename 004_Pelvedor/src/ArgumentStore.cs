using System;
using System.Collections.Generic;

namespace Pelvedor
{
    internal partial class ArgumentStore : IEnumerable<KeyValuePair<string, object>>
    {
        #region Class Members ===========================================================================================
        private readonly object syncRoot = new object();
        private readonly Dictionary<string, object> argumentsStore = new Dictionary<string, object>();
        #endregion ======================================================================================================

        #region Properties ============================================================================================
        internal object this[string key]
        {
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
    }
}
