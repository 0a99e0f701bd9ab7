using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Base for connectors that build one data source of type T per key from an ApplicationItem.
    /// </summary>
    abstract class DataConnector<T>
    {
        Dictionary<string, T> dataSources;

        protected DataConnector()
        {
        }

        /// <summary>
        /// A connector that knows the name it is registered under.
        /// </summary>
        protected DataConnector(string connectorName)
        {
            ConnectorName = connectorName;
        }

        /// <summary>
        /// Name the connector is registered under.
        /// </summary>
        internal string ConnectorName { get; set; }

        /// <summary>
        /// The item whose settings the data source is made from.
        /// </summary>
        internal ApplicationItem ApplicationItem { get; set; }

        /// <summary>
        /// The data source made for the current item; null until InitializeDataSource.
        /// </summary>
        internal T DataSource
        {
            get
            {
                T source;
                return ApplicationItem != null && dataSources != null && dataSources.TryGetValue(ApplicationItem.Id.ToString(), out source) ? source : default(T);
            }
        }

        /// <summary>
        /// Makes the item's data source once; later calls keep it.
        /// </summary>
        internal void InitializeDataSource()
        {
            if (ApplicationItem == null)
                return;
            if (dataSources == null)
                dataSources = new Dictionary<string, T>();
            if (!dataSources.ContainsKey(ApplicationItem.Id.ToString()))
                dataSources[ApplicationItem.Id.ToString()] = MakeDataSource(ApplicationItem);
        }

        /// <summary>
        /// Loads the item's data again, bypassing what is cached.
        /// </summary>
        internal void RefreshDataSource()
        {
            InitializeDataSource();
            var source = DataSource as IDataSource;
            if (source != null)
                source.Update(true);
        }

        /// <summary>
        /// Forgets the data source made for the current item: the next load makes a new one.
        /// </summary>
        internal void ResetDataSource()
        {
            if (ApplicationItem != null && dataSources != null)
                dataSources.Remove(ApplicationItem.Id.ToString());
        }

        protected abstract T MakeDataSource(ApplicationItem properties);

        /// <summary>
        /// The data sources that match the query; null when the connector does not search.
        /// </summary>
        public virtual IEnumerable<T> Search(string query)
        {
            return null;
        }

        /// <summary>
        /// The next data sources of the last search; null when there are none.
        /// </summary>
        public virtual IEnumerable<T> LoadMore()
        {
            return null;
        }

        /// <summary>
        /// A connector whose data can be relied on as far as reliability says.
        /// </summary>
        protected DataConnector(ConnectorReliability reliability)
        {
            Reliability = reliability;
        }

        internal ConnectorReliability Reliability { get; private set; }
    }
}
