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

        /// <summary>
        /// The text in the app's language (the text itself when no translation is known).
        /// </summary>
        internal static string AsLocalized(this string value)
        {
            return Services.IOS.LocalizedStrings.BT(value);
        }

        /// <summary>
        /// The text as a format with the values filled in (string.Format).
        /// </summary>
        internal static string Fmt(this string format, params object[] values)
        {
            return string.Format(format, values);
        }
    }
}
