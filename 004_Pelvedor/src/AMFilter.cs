/*
 * Builds row predicates for filtering list content and combines them into nested groups. Every
 * filter exposes a Function delegate from a row to a bool. AMFieldFilter builds its delegate in
 * Update from a field, an operator and a value, and builds it again whenever the operator or the
 * value is set. AMFilter is both a list of filters and a filter itself, so groups can nest, and
 * its delegate asks its children in order under And or Or. AMFieldFilter can also serve as an
 * equality comparer that treats rows as equal when they hold the same value in its field.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;

using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// Represents a single filter using a lambda expression
    /// </summary>
    internal interface IAMFilter
    {
        /// <summary>
        /// The predicate applied to each row; Lookup keeps the rows for which it returns true.
        /// </summary>
        Func<CMSListContent, bool> Function{ get; }
        CMSList ListDefinition { get; }
        /// <summary>
        /// True when there is nothing to test: a field filter without a field, or a group without
        /// children.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// The field the filter is on, the value it looks for, the item and app item it filters
        /// and the claim it was made for; null where a filter has none.
        /// </summary>
        string FilterOn { get; }
        string FilterValue { get; }
        object Item { get; }
        ApplicationItem Appitem { get; }
        string ClaimType { get; }
    }

    /// <summary>
    /// Represents a single filter, after a data field
    /// </summary>
    internal partial class AMFieldFilter : IAMFilter, IEqualityComparer<CMSListContent>
    {
        string field;

        /// <summary>
        /// The operator used by the delegate that Update builds; setting FilterType builds the
        /// delegate again.
        /// </summary>
        AMFilter.Operator filterType;

        /// <summary>
        /// The value last passed to Update, kept raw so the delegate can be rebuilt for a new
        /// operator and so FilterValue can return it as text.
        /// </summary>
        object originalValue;

        public Pelvedor.DataModel.AMDataField DataField { get; private set; }

        public CMSList ListDefinition { get; private set; }

        public string FieldName
        {
            get
            {
                return field;
            }
        }

        public AMFilter.Operator FilterType
        {
            set
            {
                this.filterType = value;
                // Rebuilds with the stored value so the new operator applies to the same search
                // value; without this the old delegate would keep testing the old operator.
                Update(this.originalValue);
            }
        }

        public object Value
        {
            set
            {
                Update(value);
            }
        }

        /// <summary>
        /// Copies the settings and then calls Update again, so the copy gets its own delegate whose
        /// closures read the copy's field instead of sharing the source's delegate.
        /// </summary>
        public AMFieldFilter(AMFieldFilter copy)
        {
            this.ListDefinition = copy.ListDefinition;
            this.filterType = copy.filterType;
            this.originalValue = copy.originalValue;
            this.field = copy.field;
            this.DataField = copy.DataField;
            Update(copy.originalValue);
        }

        public AMFieldFilter(CMSList listDef, string field, AMFilter.Operator filterType, object value)
        {
            this.ListDefinition = listDef;
            this.filterType = filterType;
            this.field = field;
            Update(value);
            // With no list, DataField stays null; the delegate built by Update above does not
            // depend on it.
            if (this.ListDefinition != null) {
                this.DataField = this.ListDefinition.DataFields.Find(dataField => dataField.Name == field);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AMFieldFilter(string field, AMFilter.Operator filterType, object value) : this(null, field, filterType, value)
        {
        }

        /// <summary>
        /// Stores the value, then builds Function only when the field name contains "Name", turning
        /// the value into text once and capturing it in one closure per operator. Example: field
        /// "Name", Contains, value "ab" keeps a row whose Name is "CAB", because IndexOf finds "ab"
        /// at position 1 when case is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Update(object filterValue)
        {
            this.originalValue = filterValue;

            if (!String.IsNullOrEmpty(this.field) && this.field.Contains("Name"))
            {
                // value is a string
                var val = Convert.ToString(filterValue);
                // A null or empty search value matches every row, so clearing the search shows the
                // whole list.
                if (String.IsNullOrEmpty(val))
                {
                    this.Function = item => true;
                } else {
                    if (this.filterType == AMFilter.Operator.Equals) {
                        // Equals and NotEquals call the cell object's own Equals with the text,
                        // which is case-sensitive for string cells.
                        this.Function = item => item[this.field].Equals(val);
                    } else if (this.filterType == AMFilter.Operator.Contains) {
                        // Contains and NotContains use an ordinal, case-ignoring search, and
                        // Convert.ToString turns a null cell into empty text.
                        this.Function = item => Convert.ToString(item[this.field]).IndexOf(val, StringComparison.OrdinalIgnoreCase) > -1;
                    } else if (this.filterType == AMFilter.Operator.NotContains) {
                        this.Function = item => Convert.ToString(item[this.field]).IndexOf(val, StringComparison.OrdinalIgnoreCase) <= -1;
                    } else if (this.filterType == AMFilter.Operator.NotEquals) {
                        this.Function = item => !item[this.field].Equals(val);
                    } else if (this.filterType == AMFilter.Operator.Greater) {
                        // The ordering operators compare text with String.CompareTo, which is
                        // culture-sensitive and not numeric, so "10" sorts before "9".
                        this.Function = item => Convert.ToString(item[this.field]).CompareTo(val) > 0;
                    } else if (this.filterType == AMFilter.Operator.GreaterOrEqual) {
                        this.Function = item => Convert.ToString(item[this.field]).CompareTo(val) >= 0;
                    } else if (this.filterType == AMFilter.Operator.Smaller) {
                        this.Function = item => Convert.ToString(item[this.field]).CompareTo(val) < 0;
                    } else if (this.filterType == AMFilter.Operator.SmallerOrEqual) {
                        this.Function = item => Convert.ToString(item[this.field]).CompareTo(val) <= 0;
                    }
                }
            }
        }

        /// <summary>
        /// The lambda reads Function on each row and Where is lazy, so the delegate in place when
        /// the result is enumerated is the one used.
        /// </summary>
        public IEnumerable<CMSListContent> Lookup
        {
            get
            {

                return ((IAMFilter)this).ListDefinition.Where((item) => {
                        return this.Function(item);
                    });
            }
        }

        #region IAMFilter implementation

        /// <summary>
        /// Assigned only by Update.
        /// </summary>
        public Func<CMSListContent, bool> Function
        { private set; get; }

        public bool IsEmpty
        {
            get{ return String.IsNullOrEmpty(this.field); }
        }

        #endregion

        #region IEqualityComparer implementation

        /// <summary>
        /// Two rows are equal for this filter when they hold the same value in its field.
        /// </summary>
        public bool Equals(CMSListContent x, CMSListContent y)
        {
            // Two null rows are equal, and one null row is never equal to a non-null row;
            // otherwise the field values are compared with object.Equals, which also handles null
            // cells.
            if (x == null || y == null)
                return x == y;
            return object.Equals(x[this.field], y[this.field]);
        }

        public int GetHashCode(CMSListContent obj)
        {
            // Null rows and null cells hash to 0, and equal values give equal hashes, which keeps
            // the hash consistent with Equals above.
            var value = obj != null ? obj[this.field] : null;
            return value != null ? value.GetHashCode() : 0;
        }

        #endregion

        public string FilterOn
        {
            get { return field; }
        }

        public string FilterValue
        {
            // The raw value as text, or null when no value was given.
            get { return originalValue == null ? null : Convert.ToString(originalValue); }
        }

        /// <summary>
        /// A field filter carries no item, app item or claim, so these return null.
        /// </summary>
        public object Item
        {
            get { return null; }
        }

        public ApplicationItem Appitem
        {
            get { return null; }
        }

        public string ClaimType
        {
            get { return null; }
        }
    }

    /// <summary>
    /// A group of filters that is itself a filter and combines its children with And or Or; any
    /// IAMFilter can be a child, including another group.
    /// </summary>
    internal class AMFilter : System.Collections.Generic.List<IAMFilter>, IAMFilter
    {
        internal enum LogicOperator : int
        {
            And = 0,
            Or
        }

        /// <summary>
        /// The comparison operators of a field filter; the parser maps the symbols &lt; &gt; = !
        /// &lt;= &gt;= to them, and Contains and NotContains have no symbol.
        /// </summary>
        internal enum Operator : int
        {
            Equals = 0,
            Contains,
            NotContains,
            NotEquals,
            Greater,
            GreaterOrEqual, 
            Smaller,
            SmallerOrEqual
        }

        LogicOperator logicOperator;

        public LogicOperator BoolOperator
        {
            get{ return this.logicOperator; }
        }

        CMSList listDefinition;

        public CMSList ListDefinition
        {
            get{ return listDefinition; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AMFilter(CMSList listDefinition, LogicOperator logicOperator)
        {
            this.logicOperator = logicOperator;
            this.listDefinition = listDefinition;
        }

        #region IAMFilter implementation

        /// <summary>
        /// Whether the group is empty is decided when the getter runs. A delegate taken from an
        /// empty group always returns true, even after children are added. A delegate taken from a
        /// non-empty group loops over the children present at each call.
        /// </summary>
        public Func<CMSListContent, bool> Function
        {
            get
            {
                if (this.Count > 0)
                {
                    return listItem => {
                        bool result = true; 
                        // user logic
                        switch (this.logicOperator)
                        {
                        // And stops at the first child that rejects the row; if no child rejects
                        // it, result stays true.
                        case AMFilter.LogicOperator.And:
                            // all items must be true
                            for (int i = 0; i < this.Count; i++) {
                                if (!this[i].Function(listItem)) {
                                    return false;
                                }
                            }
                            break;
                        // Or starts from false and stops at the first child that accepts the row.
                        // Example: children giving false, true, false return true at the second
                        // child; a row that no child accepts returns false.
                        case AMFilter.LogicOperator.Or:
                            result = false;
                            // at least one item must be true
                            for (int i = 0; i < this.Count; i++) {
                                if (this[i].Function(listItem)) {
                                    return true;
                                }
                            }
                            break;
                        // A LogicOperator value other than And or Or rejects every row.
                        default:
                            return false;
                        }

                        return result;
                    };
                } else {
                    return listItem => true;
                }
            }
        }

        public bool IsEmpty
        {
            get
            {
                return base.Count == 0;
            }
        }

        #endregion

        /// <summary>
        /// An empty And group on no list, whose filter values are set by the caller.
        /// </summary>
        public AMFilter() : this(null, LogicOperator.And)
        {
        }

        /// <summary>
        /// Unlike on a field filter, these descriptive values are plain properties that the caller
        /// sets.
        /// </summary>
        public string FilterOn { get; set; }

        public string FilterValue { get; set; }

        public object Item { get; set; }

        public ApplicationItem Appitem { get; set; }

        public string ClaimType { get; set; }
    }
}
