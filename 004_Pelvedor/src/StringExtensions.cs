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

        /// <summary>
        /// The file name an image is stored under: lower case, with underscores for spaces.
        /// </summary>
        internal static string ToImageCode(this string name)
        {
            return name == null ? null : name.Trim().ToLowerInvariant().Replace(' ', '_');
        }

        /// <summary>
        /// The address of an image among the app's images ("images/..."); a full URL stays as it is.
        /// </summary>
        internal static string ImgResource(this string path)
        {
            if (string.IsNullOrEmpty(path) || path.Contains("://") || path.StartsWith("images/"))
                return path;
            return "images/" + path.TrimStart('/');
        }
    }
}
