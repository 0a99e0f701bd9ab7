using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.Services
{
    /// <summary>
    /// Keeps the data provider connections of the running app, one per table, key and application
    /// item name (matched without regard to case).
    /// </summary>
    internal class DataProviderService
    {
        readonly List<DataProviderConnection> connections = new List<DataProviderConnection>();

        /// <summary>
        /// A copy of the connections made so far.
        /// </summary>
        internal IEnumerable<DataProviderConnection> Connections
        {
            get
            {
                lock (connections)
                    return connections.ToList();
            }
        }

        /// <summary>
        /// The connection for the table, key and application item; made when there is none yet.
        /// </summary>
        internal DataProviderConnection get(string tableName, string key, string applicationItemName)
        {
            lock (connections)
            {
                var connection = connections.FirstOrDefault(c =>
                    string.Equals(c.TableName, tableName, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(c.ApplicationItemName, applicationItemName, StringComparison.OrdinalIgnoreCase));
                if (connection == null)
                {
                    connection = new DataProviderConnection(tableName, key, applicationItemName);
                    connections.Add(connection);
                }
                return connection;
            }
        }
    }
}
