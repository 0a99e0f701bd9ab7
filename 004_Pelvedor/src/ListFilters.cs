using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// The fields a plain text search looks in; ParseFilterFor gives the search over a connector's
    /// list.
    /// </summary>
    internal class ListFilters
    {
        readonly List<string> searchFields = new List<string>();

        /// <summary>
        /// Names of the searched fields; "Name" when none is given.
        /// </summary>
        internal List<string> SearchFields
        {
            get { return searchFields; }
        }

        internal ListSearchFilter ParseFilterFor(ConnectorBase connector)
        {
            return new ListSearchFilter(connector != null ? connector.ListDefinition : null, searchFields.Count > 0 ? searchFields : new List<string> { "Name" });
        }
    }
}
