using Pelvedor.Scripting;
using Foundation;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Pelvedor.Expressions
{
    static partial class Parser
    {
        static readonly Dictionary<string, Func<double, double>> SpeedConverters = new Dictionary<string, Func<double, double>>
        {
            ["KmPerHour"] = (mps) => mps * 3.6,
            ["MeterPerSecond"] = (mps) => mps,
            ["Knots"] = (mps) => mps * 3.6 / 1.852,
            ["MilesPerHour"] = (mps) => mps * 3.6 * 0.621371192237334,
        };

        /// <summary>
        /// The formatting commands: the value (first argument) and the format (second) go to the
        /// converter when the expression is evaluated.
        /// </summary>
        static readonly Dictionary<string, Func<object, string, object>> Formatters = new Dictionary<string, Func<object, string, object>>(StringComparer.OrdinalIgnoreCase)
        {
            ["FormatSpeed"] = FormatSpeed,
            ["DegreesToDecimal"] = DegreesToDecimal,
            ["FormatDegrees"] = FormatDegrees,
            ["FormatDateTimeLocal"] = FormatDateTimeLocal,
            ["FormatDateTime"] = FormatDateTimeLocal,
        };

        /// <summary>
        /// A formatting command such as FormatSpeed([{data:Speed}],[KmPerHour]); null for any other
        /// command.
        /// </summary>
        static IExpression ParseFormatter(string command)
        {
            var open = command.IndexOf('(');
            Func<object, string, object> converter;
            if (open <= 0 || !command.EndsWith(")", StringComparison.Ordinal) || !Formatters.TryGetValue(command.Substring(0, open).Trim(), out converter))
                return null;
            var arguments = CommandHandler.Command.SplitArguments(command.Substring(open + 1, command.Length - open - 2));
            if (arguments.Count == 0 || arguments.Count > 2)
                throw new FormatException("A formatting takes a value and a format: '" + command + "'");
            return new Formatter(ParseArgument(arguments[0]), arguments.Count > 1 ? arguments[1].Trim(stripValue) : null, converter);
        }

        static double ToDouble(object value)
        {
            return Convert.ToDouble(value is string ? ((string)value).Trim() : value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A speed in meters per second in the unit named by the format (KmPerHour, MeterPerSecond,
        /// Knots, MilesPerHour), with one decimal; no text for no value. An unknown unit throws.
        /// </summary>
        static object FormatSpeed(object value, string unit)
        {
            if (value == null || value as string == "")
                return "";
            Func<double, double> convert;
            if (!SpeedConverters.TryGetValue(unit ?? "KmPerHour", out convert))
                throw new FormatException("Unknown speed unit '" + unit + "'");
            return convert(ToDouble(value)).ToString("0.0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Degrees written as 12°30.15' in decimal degrees (in the format given, else as many
        /// decimals as needed); a text that is not so written is given back as it is.
        /// </summary>
        static object DegreesToDecimal(object value, string format)
        {
            double result;
            if (!TryParseDegreesToDecimal(value as string, out result, CultureInfo.InvariantCulture))
                return value;
            return result.ToString(format ?? "0.######", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Decimal degrees as degrees, minutes and whole seconds in the same notation (12.5042 gives
        /// 12°30.15'); a negative value keeps its sign on the degrees.
        /// </summary>
        static object FormatDegrees(object value, string format)
        {
            if (value == null || value as string == "")
                return "";
            var degrees = ToDouble(value);
            var totalSeconds = (long)Math.Round(Math.Abs(degrees) * 3600);
            var text = string.Format(CultureInfo.InvariantCulture, "{0}°{1}.{2}'", totalSeconds / 3600, totalSeconds / 60 % 60, totalSeconds % 60);
            return degrees < 0 ? "-" + text : text;
        }
        
        /// <summary>
        /// Accepts a value like 12°30.15' after whitespace is removed: degrees, then minutes, then
        /// seconds, split on '°' and '.', with a mandatory trailing apostrophe. That example gives
        /// 12 + 30/60 + 15/3600 ≈ 12.5042.
        /// </summary>
        private static bool TryParseDegreesToDecimal(string input, out double result, IFormatProvider provider = null)
        {
            provider = provider ?? NumberFormatInfo.CurrentInfo;
            result = 0;
            if (string.IsNullOrEmpty(input))
                return false;

            var tmp = new string(input.Where(c => !char.IsWhiteSpace(c)).ToArray());
            if (!tmp.EndsWith("'", StringComparison.InvariantCultureIgnoreCase))
                return false;

            tmp = tmp.Substring(0, tmp.Length - 1);
            if (string.IsNullOrEmpty(tmp))
                return false;

            // Because '.' is a separator, decimal fractions cannot appear in any part, and exactly
            // three parts are required.
            var degree = tmp.Split('°', '.');
            if (degree.Length != 3)
                return false;

            var i = 0;
            // An empty or non-numeric part, for example "12°.5'", makes the method return false.
            if (!double.TryParse(degree[i], NumberStyles.Float | NumberStyles.AllowThousands, provider, out var degValue))
                return false;
            i++;
            if (!double.TryParse(degree[i], NumberStyles.Float | NumberStyles.AllowThousands, provider, out var minValue))
                return false;
            i++;
            if (!double.TryParse(degree[i], NumberStyles.Float | NumberStyles.AllowThousands, provider, out var secValue))
                return false;

            result = degValue + minValue / 60 + secValue / 3600;
            return true;
        }

        /// <summary>
        /// A moment (a date or a text such as 2026-03-02T09:15:00Z) as the device's local date and
        /// time, in the format given, else the short date and time; no text for no value, a text
        /// that is no moment as it is.
        /// </summary>
        static object FormatDateTimeLocal(object value, string format)
        {
            if (value == null || value as string == "")
                return "";
            DateTimeOffset moment;
            if (value is DateTime)
                moment = new DateTimeOffset(((DateTime)value).Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : (DateTime)value);
            else if (value is DateTimeOffset)
                moment = (DateTimeOffset)value;
            else if (!DateTimeOffset.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out moment))
                return value;
            return moment.ToLocalTime().ToString(format ?? "g", CultureInfo.CurrentCulture);
        }
    }

    class Formatter : IExpression
    {
        private string format;
        private IExpression input;
        private Func<object, string, object> converter;

        public Formatter(IExpression input, string format, Func<object, string, object> converter)
        {
            this.input = input;
            this.format = format;
            this.converter = converter;
        }

        public object Evaluate(object context)
        {
            return converter(input.Evaluate(context), format);
        }
    }

    class DistanceFormatter : IExpression
    {
        public DistanceFormatter()
        {
        }

        /// <summary>
        /// A distance in meters (the context) as whole meters below a kilometer, else kilometers
        /// with one decimal.
        /// </summary>
        public object Evaluate(object context)
        {
            if (context == null)
                return "";
            var meters = Convert.ToDouble(context, CultureInfo.InvariantCulture);
            return meters < 1000
                ? meters.ToString("0", CultureInfo.InvariantCulture) + " m"
                : (meters / 1000).ToString("0.0", CultureInfo.InvariantCulture) + " km";
        }
    }
}
