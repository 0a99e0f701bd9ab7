namespace Pelvedor
{
    /// <summary>
    /// The connector that fills a list: its rows, the field holding each row's change time, and
    /// the filters it always applies (rows in the time window, rows available online).
    /// </summary>
    internal class ConnectorBase : DataConnector<CMSList>
    {
        internal ConnectorBase(CMSList listDefinition)
        {
            ListDefinition = listDefinition;
        }

        internal CMSList ListDefinition { get; private set; }

        internal string TimestampField { get; set; }

        internal IAMFilter TimeFilter { get; set; }

        internal IAMFilter OnlineFilter { get; set; }

        /// <summary>
        /// The rows come from the list the connector belongs to.
        /// </summary>
        protected override CMSList MakeDataSource(ApplicationItem properties)
        {
            return ListDefinition ?? new CMSList(properties);
        }
    }
}
