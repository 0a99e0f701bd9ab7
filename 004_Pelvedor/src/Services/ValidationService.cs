using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Foundation;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
    /// <summary>
    /// Checks raw values, input controls and web service input parameters for the rules the
    /// interface names: present, not blank, a well-formed email address, within bounds.
    /// </summary>
    [Preserve(AllMembers = true)]
    class ValidationService : IValidationService
    {
        /// <summary>
        /// local@domain.tld: no spaces, one @, a dot in the domain and a top level of two or more
        /// letters.
        /// </summary>
        static readonly Regex EmailRegex = new Regex(@"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,}$", RegexOptions.Compiled);

        public bool IsNotNull(object input)
        {
            return input != null && !(input is DBNull);
        }

        public bool IsNotNull(string input)
        {
            return !string.IsNullOrEmpty(input);
        }

        public bool IsNotNullOrWhitespaces(string input)
        {
            return !string.IsNullOrWhiteSpace(input);
        }

        public bool IsValidEmail(string input)
        {
            return IsNotNullOrWhitespaces(input) && EmailRegex.IsMatch(input.Trim());
        }

        /// <summary>
        /// The control reports its own value state to its binding; here only its presence counts.
        /// </summary>
        public bool IsValid(IInputControl inputControl)
        {
            return inputControl != null;
        }

        /// <summary>
        /// A required parameter needs a value that is not blank; a numeric value must lie within
        /// MinimalValue and MaximalValue where they are set.
        /// </summary>
        public bool IsValid(WSInputParameter inputParameter)
        {
            if (inputParameter == null)
                return false;

            var value = inputParameter.Value;
            if (inputParameter.IsRequired && (!IsNotNull(value) || (value is string && !IsNotNullOrWhitespaces((string)value))))
                return false;

            double number;
            if (!IsNotNull(value) || !TryGetNumber(value, out number))
                return true;

            double bound;
            if (TryGetNumber(inputParameter.MinimalValue, out bound) && number < bound)
                return false;
            if (TryGetNumber(inputParameter.MaximalValue, out bound) && number > bound)
                return false;
            return true;
        }

        static bool TryGetNumber(object value, out double number)
        {
            number = 0;
            if (value == null || value is bool)
                return false;
            if (value is IConvertible && !(value is string))
            {
                try
                {
                    number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return double.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
