using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// The rows of one list as a page shows them: the list definition and the filters a search
    /// bar or lookup applies to it.
    /// </summary>
    internal class ListDataContext : IEnumerable<CMSListContent>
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
        /// Replaces every filter by this one; null leaves the rows unfiltered. Reads the filter
        /// set last, or null.
        /// </summary>
        internal IAMFilter Filter
        {
            get { return filters.LastOrDefault(); }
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

        /// <summary>
        /// The list (and the page's list context) that this context is connected to; null when it
        /// stands alone.
        /// </summary>
        internal DataContextBinding BindingTo { get; set; }

        /// <summary>
        /// The text of the lookup value that the filter of this context is bound to.
        /// </summary>
        internal object LookupFor { get; set; }

        /// <summary>
        /// Leaves the page that shows the list, once: a page already left stays where it is. The
        /// data is the row picked (or null); the lookup that picked it holds it already.
        /// </summary>
        internal void NavigateBack(object data)
        {
            if (ParentPage != null && (ParentPage.ParentViewController != null || ParentPage.PresentingViewController != null))
                ParentPage.PopOrDismiss();
        }

        /// <summary>
        /// Sorts the list's rows in place by the sort expressions, the first deciding most.
        /// </summary>
        internal void OrderByMany(IEnumerable<SortExpression<CMSListContent>> sortExpressions)
        {
            if (OwnListDefinition == null || sortExpressions == null)
                return;
            IOrderedEnumerable<CMSListContent> ordered = null;
            foreach (var sort in sortExpressions.Where(s => s.Expression != null)) {
                var comparer = sort.Comparer ?? Comparer<object>.Default;
                if (ordered == null)
                    ordered = sort.Direction == SortDirection.Descending ? OwnListDefinition.OrderByDescending(sort.Expression, comparer) : OwnListDefinition.OrderBy(sort.Expression, comparer);
                else
                    ordered = sort.Direction == SortDirection.Descending ? ordered.ThenByDescending(sort.Expression, comparer) : ordered.ThenBy(sort.Expression, comparer);
            }
            if (ordered == null)
                return;
            var rows = ordered.ToList();
            OwnListDefinition.Clear();
            OwnListDefinition.AddRange(rows);
        }

        /// <summary>
        /// The rows of the list.
        /// </summary>
        public IEnumerator<CMSListContent> GetEnumerator()
        {
            return OwnListDefinition != null ? OwnListDefinition.GetEnumerator() : Enumerable.Empty<CMSListContent>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
