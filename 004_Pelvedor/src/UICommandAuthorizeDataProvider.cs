using System;
using System.Globalization;

namespace Pelvedor
{
    /// <summary>
    /// Helpers of the command that authorizes a data provider.
    /// </summary>
    internal static class UICommandAuthorizeDataProvider
    {
        /// <summary>
        /// The value as a number: numbers as they are, text when it reads as an invariant number;
        /// null otherwise.
        /// </summary>
        internal static decimal? ToDecimal(object value)
        {
            if (value == null || value is bool)
            {
                return null;
            }
            var text = value as string;
            if (text != null)
            {
                decimal result;
                return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out result) ? result : null;
            }
            if (value is decimal || value is double || value is float || value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is ushort || value is sbyte)
            {
                try
                {
                    return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                }
                catch (OverflowException)
                {
                    return null;
                }
            }
            return null;
        }
    }
}
