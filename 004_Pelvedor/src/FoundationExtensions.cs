using System.Collections.Generic;
using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// Conversions between Foundation values and plain .NET ones.
    /// </summary>
    internal static class FoundationExtensions
    {
        internal static Foundation.NSAttributedString ToNsAttributedString(this string text)
        {
            return new Foundation.NSAttributedString(text);
        }

        internal static bool IsNullOrWhiteSpace(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }

        /// <summary>
        /// True when the nullable holds the value.
        /// </summary>
        internal static bool EqualsToNullable<T>(this T? value, T other) where T : struct
        {
            return value.HasValue && value.Value.Equals(other);
        }

        internal static NSString AsNSString(this string value)
        {
            return value == null ? null : new NSString(value);
        }

        /// <summary>
        /// The dictionary with string keys; strings, numbers and dates become .NET values, nested
        /// dictionaries are converted too, anything else is kept as it is.
        /// </summary>
        internal static Dictionary<string, object> ToStandardDictionary(this NSDictionary dictionary)
        {
            var result = new Dictionary<string, object>();
            if (dictionary == null)
                return result;
            foreach (var pair in dictionary)
                result[pair.Key.ToString()] = ToStandardValue(pair.Value);
            return result;
        }

        private static object ToStandardValue(NSObject value)
        {
            if (value == null)
                return null;
            if (value is NSString)
                return value.ToString();
            var number = value as NSNumber;
            if (number != null)
                return number.DoubleValue;
            var date = value as NSDate;
            if (date != null)
                return (System.DateTime)date;
            var dictionary = value as NSDictionary;
            if (dictionary != null)
                return dictionary.ToStandardDictionary();
            return value;
        }

        /// <summary>
        /// The bytes of the data.
        /// </summary>
        internal static byte[] ToByteArray(this NSData data)
        {
            return data.ToArray();
        }
    }
}
