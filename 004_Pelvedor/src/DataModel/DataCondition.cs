using System;
using System.Globalization;

namespace Pelvedor.DataModel
{
    /// <summary>
    /// A row's field compared with a value: equal unless an Operator ("=", "!=", "&lt;", "&gt;",
    /// "&lt;=", "&gt;=") is given; as text unless ValueType says Int.
    /// </summary>
    internal class DataCondition : IDataCondition
    {
        internal string PropertyName { get; set; }

        internal object Value { get; set; }

        internal DataValueType ValueType { get; set; }

        internal string Operator { get; set; }

        public bool Matches(CMSListContent row)
        {
            var field = row[PropertyName];
            int comparison;
            if (ValueType == DataValueType.Int)
            {
                long left, right;
                if (!long.TryParse(Convert.ToString(field, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out left)
                    || !long.TryParse(Convert.ToString(Value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out right))
                    return false;
                comparison = left.CompareTo(right);
            }
            else
            {
                comparison = string.Compare(Convert.ToString(field, CultureInfo.InvariantCulture), Convert.ToString(Value, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            }
            switch (Operator ?? "=")
            {
                case "!=": return comparison != 0;
                case "<": return comparison < 0;
                case ">": return comparison > 0;
                case "<=": return comparison <= 0;
                case ">=": return comparison >= 0;
                default: return comparison == 0;
            }
        }
    }
}
