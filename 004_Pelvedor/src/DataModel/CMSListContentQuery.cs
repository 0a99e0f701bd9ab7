using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor.DataModel
{
    /// <summary>
    /// A query of a list's rows: the conditions they must meet.
    /// </summary>
    internal class CMSListContentQuery
    {
        readonly CMSList list;
        readonly List<Func<CMSListContent, bool>> conditions = new List<Func<CMSListContent, bool>>();

        internal CMSListContentQuery(CMSList list)
        {
            this.list = list;
        }

        internal CMSListContentQuery Where(Func<CMSListContent, bool> condition)
        {
            conditions.Add(condition);
            return this;
        }

        /// <summary>
        /// The rows that meet every condition (none when there is no list).
        /// </summary>
        internal CMSList Execute()
        {
            var result = new CMSList();
            if (list != null)
                result.AddRange(list.Where(row => conditions.All(condition => condition(row))));
            return result;
        }
    }
}
