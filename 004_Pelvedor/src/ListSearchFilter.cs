using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// A text search over some fields of a list.
    /// </summary>
    internal class ListSearchFilter
    {
        readonly CMSList listDefinition;
        readonly List<string> fields;
        readonly List<IAMFilter> appendedFields = new List<IAMFilter>();

        internal ListSearchFilter(CMSList listDefinition, List<string> fields)
        {
            this.listDefinition = listDefinition;
            this.fields = fields;
        }

        /// <summary>
        /// Adds a condition that every row of the search must meet as well: the field compared to
        /// the value.
        /// </summary>
        internal ListSearchFilter AppendField(string field, AMFilter.Operator filterType, object value)
        {
            appendedFields.Add(new AMFieldFilter(listDefinition, field, filterType, value));
            return this;
        }

        /// <summary>
        /// A row matches when one of the fields contains the text; empty text gives an empty
        /// filter, which matches every row. Fields appended must match too.
        /// </summary>
        internal AMFilter GetFilter(string text)
        {
            if (appendedFields.Count > 0) {
                var all = new AMFilter(listDefinition, AMFilter.LogicOperator.And);
                all.AddRange(appendedFields);
                if (!string.IsNullOrEmpty(text))
                    all.Add(SearchFilter(text));
                return all;
            }
            return SearchFilter(text);
        }

        AMFilter SearchFilter(string text)
        {
            var filter = new AMFilter(listDefinition, AMFilter.LogicOperator.Or);
            if (string.IsNullOrEmpty(text))
                return filter;
            foreach (var field in fields)
                filter.Add(new AMFieldFilter(listDefinition, field, AMFilter.Operator.Contains, text));
            return filter;
        }
    }
}
