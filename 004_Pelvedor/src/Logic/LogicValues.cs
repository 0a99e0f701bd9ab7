using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using Pelvedor.IoC;

namespace Pelvedor.Logic
{
    /// <summary>
    /// The values the logic works on: the application's item data, and the expressions over it
    /// (arithmetic, comparisons, and/or/not) that Calculate, If and Switch evaluate.
    /// </summary>
    internal static class LogicValues
    {
        static readonly Regex Names = new Regex(@"'[^']*'|\b[A-Za-z_][A-Za-z0-9_\.]*\b");

        static readonly Dictionary<string, object> fallbackData = new Dictionary<string, object>();

        /// <summary>
        /// The running application's item data.
        /// </summary>
        internal static Dictionary<string, object> Data
        {
            get { return ServiceLocator.Get<ApplicationContext>()?.Data ?? fallbackData; }
        }

        /// <summary>
        /// Evaluates the expression with the data's names standing for their values. A bare name
        /// gives its value; an expression that cannot be computed is logged and gives its text.
        /// </summary>
        internal static object Evaluate(string expression)
        {
            if (expression == null)
                return null;
            var text = expression.Trim();
            if (text.Length == 0)
                return text;
            var data = Data;
            if (data.TryGetValue(text, out var value))
                return value;
            // A bare name of one of the application's web services (an item's data source) gives it.
            var webServiceItem = ServiceLocator.Get<ApplicationContext>()?.Application?.Items?
                .Where(i => i.DataSources != null).SelectMany(i => i.DataSources).FirstOrDefault(i => i.Name == text);
            if (webServiceItem != null)
                return new DataModel.AMWebservice(webServiceItem);
            var substituted = Names.Replace(text, m =>
            {
                if (m.Value.StartsWith("'", StringComparison.Ordinal))
                    return m.Value;
                return data.TryGetValue(m.Value, out var v) ? Literal(v) : m.Value;
            });
            try
            {
                using (var table = new DataTable())
                {
                    table.Locale = CultureInfo.InvariantCulture;
                    var result = table.Compute(substituted, null);
                    return result is DBNull ? null : result;
                }
            }
            catch (Exception ex) when (ex is EvaluateException || ex is SyntaxErrorException || ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                LogicEngine.ScriptError("Cannot calculate '{0}': {1}", text, ex.Message);
                return text;
            }
        }

        /// <summary>
        /// Whether a value counts as true: a true boolean, a number other than 0, or a text other
        /// than empty, "false" and "0".
        /// </summary>
        internal static bool IsTrue(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case bool b:
                    return b;
                case string s:
                    return s.Length > 0 && !string.Equals(s, "false", StringComparison.OrdinalIgnoreCase) && s != "0";
                case IConvertible c:
                    try
                    {
                        return c.ToDouble(CultureInfo.InvariantCulture) != 0;
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                default:
                    return true;
            }
        }

        /// <summary>
        /// The value as text, numbers written invariantly.
        /// </summary>
        internal static string Text(object value)
        {
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        static string Literal(object value)
        {
            switch (value)
            {
                case null:
                    return "NULL";
                case bool b:
                    return b ? "true" : "false";
                case string s:
                    if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                        return number.ToString("R", CultureInfo.InvariantCulture);
                    return "'" + s.Replace("'", "''") + "'";
                case IConvertible c when !(value is DateTime):
                    return c.ToString(CultureInfo.InvariantCulture);
                default:
                    return "'" + value.ToString().Replace("'", "''") + "'";
            }
        }
    }
}
