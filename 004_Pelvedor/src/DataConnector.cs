using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Base for connectors that build one data source of type T per key from an ApplicationItem.
    /// </summary>
    abstract class DataConnector<T>
    {
        Dictionary<string, T> dataSources;

        protected abstract T MakeDataSource(ApplicationItem properties);
    }
}
