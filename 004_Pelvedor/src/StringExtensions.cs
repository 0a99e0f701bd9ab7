namespace Pelvedor
{
    static class StringExtensions
    {
        /// <summary>
        /// The text without any of the character.
        /// </summary>
        internal static string Strip(this string value, char character)
        {
            return value == null ? null : value.Replace(character.ToString(), string.Empty);
        }
    }
}
