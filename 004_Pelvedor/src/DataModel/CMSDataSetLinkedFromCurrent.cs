namespace Pelvedor.DataModel
{
    /// <summary>
    /// A data set that follows the current row of the data it belongs to (the row chosen in its
    /// list).
    /// </summary>
    internal class CMSDataSetLinkedFromCurrent : AMDataSet
    {
        internal CMSDataSetLinkedFromCurrent(string name, string entityName) : base(name, entityName)
        {
        }

        /// <summary>
        /// The data whose current row it follows.
        /// </summary>
        internal Widgets.DataList.DLDataContainer LinkedTo { get; set; }

        internal override CMSListContent Content
        {
            get { return LinkedTo != null && LinkedTo.Current != null ? LinkedTo.Current : base.Content; }
            set { base.Content = value; }
        }
    }
}
