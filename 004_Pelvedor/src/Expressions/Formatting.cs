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
            // double.Parse throws on an empty or non-numeric part, for example "12°.5'", rather
            // than returning false.
            var degValue = double.Parse(degree[i], provider);
            i++;
            var minValue = double.Parse(degree[i], provider);
            i++;
            var secValue = double.Parse(degree[i], provider);

            result = degValue + minValue / 60 + secValue / 3600;
            return true;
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
    }

    class DistanceFormatter : IExpression
    {
        public DistanceFormatter()
        {
        }
    }
}
