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

        internal ListSearchFilter(CMSList listDefinition, List<string> fields)
        {
            this.listDefinition = listDefinition;
            this.fields = fields;
        }

        /// <summary>
        /// A row matches when one of the fields contains the text; empty text gives an empty
        /// filter, which matches every row.
        /// </summary>
        internal AMFilter GetFilter(string text)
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
