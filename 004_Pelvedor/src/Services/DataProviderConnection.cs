using System;

namespace Pelvedor.Services
{
    /// <summary>
    /// A cached result of a data provider: the table it is stored in, its key and the application
    /// item (the web service) it comes from. A stale connection is loaded again on its next use.
    /// </summary>
    internal class DataProviderConnection
    {
        internal DataProviderConnection(string tableName, string key, string applicationItemName)
        {
            TableName = tableName;
            Key = key;
            ApplicationItemName = applicationItemName;
        }

        internal string TableName { get; private set; }

        internal string Key { get; private set; }

        internal string ApplicationItemName { get; private set; }

        internal bool IsStale { get; private set; }

        /// <summary>
        /// When the connection was last marked as loaded; null until then.
        /// </summary>
        internal DateTime? LoadedOn { get; private set; }

        internal void MakeStale()
        {
            IsStale = true;
        }

        internal void MarkLoaded()
        {
            IsStale = false;
            LoadedOn = DateTime.UtcNow;
        }
    }
}
