using System;
using System.Globalization;

namespace Pelvedor
{
    /// <summary>
    /// Turns a bound value into the text a control shows.
    /// </summary>
    static class BindingConverter
    {
        /// <summary>
        /// Null gives an empty text; any other value its text in the current culture.
        /// </summary>
        public static string ConvertToString(object value)
        {
            if (value == null)
                return string.Empty;
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}
