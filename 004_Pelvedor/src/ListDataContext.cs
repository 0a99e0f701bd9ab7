using System.Collections.Generic;
using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// The rows of one list as a page shows them: the list definition and the filters a search
    /// bar or lookup applies to it.
    /// </summary>
    internal class ListDataContext
    {
        readonly List<IAMFilter> filters = new List<IAMFilter>();

        internal ListDataContext(CMSList ownListDefinition)
        {
            OwnListDefinition = ownListDefinition;
        }

        internal CMSList OwnListDefinition { get; private set; }

        /// <summary>
        /// The page that shows the list.
        /// </summary>
        internal WidgetBase ParentPage
        {
            get { return OwnListDefinition != null ? OwnListDefinition.ParentPage : null; }
        }

        internal List<IAMFilter> Filters
        {
            get { return filters; }
        }

        /// <summary>
        /// Replaces every filter by this one; null leaves the rows unfiltered.
        /// </summary>
        internal AMFilter Filter
        {
            set
            {
                filters.Clear();
                if (value != null)
                    filters.Add(value);
            }
        }

        /// <summary>
        /// Adds a filter on top of the others; null or one already applied is skipped.
        /// </summary>
        internal void SetFilter(IAMFilter filter)
        {
            if (filter != null && !filters.Contains(filter))
                filters.Add(filter);
        }

        /// <summary>
        /// Removes the field filters on the named field.
        /// </summary>
        internal void RemoveFilterField(string fieldName)
        {
            filters.RemoveAll(filter => filter is AMFieldFilter && ((AMFieldFilter)filter).FieldName == fieldName);
        }
    }
}
