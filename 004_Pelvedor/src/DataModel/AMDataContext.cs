using System.Collections;
using System.Collections.Generic;

namespace Pelvedor.DataModel
{
    /// <summary>
    /// The data sets of a screen's data, each linked to its current row, and the queries made
    /// from the screen.
    /// </summary>
    internal class AMDataContext : IEnumerable<AMDataSet>
    {
        readonly Widgets.DataList.DLDataContainer container;

        internal AMDataContext(Widgets.DataList.DLDataContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// A query of the rows of the screen's list.
        /// </summary>
        internal CMSListContentQuery CreateCMSListContentQuery()
        {
            return new CMSListContentQuery(container == null ? null : container.CMSList);
        }

        internal CMSListQuery CreateCMSListQuery(string tableName)
        {
            return new CMSListQuery(tableName);
        }

        public IEnumerator<AMDataSet> GetEnumerator()
        {
            if (container == null)
                yield break;
            foreach (var dataSet in container.DataSets)
            {
                var linked = dataSet as CMSDataSetLinkedFromCurrent;
                if (linked != null)
                    linked.LinkedTo = container;
                yield return dataSet;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
