using System.Text.RegularExpressions;

namespace Pelvedor
{
    /// <summary>
    /// An address counts as valid when it has one '@' with a local part before it and a dotted
    /// domain after it, without blanks, e.g. "a.b@example.com".
    /// </summary>
    class EmailValidator : IValidator
    {
        static readonly Regex emailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

        public bool Validate(string value)
        {
            return value != null && emailPattern.IsMatch(value.Trim());
        }
    }
}
