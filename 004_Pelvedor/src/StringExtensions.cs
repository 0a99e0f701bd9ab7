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
        /// The text in the app's language (as AsLocalized).
        /// </summary>
        internal static string AMLocalized(this string value)
        {
            return value.AsLocalized();
        }

        /// <summary>
        /// The text of the HTML without its tags; empty for none.
        /// </summary>
        internal static string SafeStripHtml(this string html)
        {
            return html == null ? string.Empty : System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(html, "<[^>]*>", string.Empty)).Trim();
        }

        /// <summary>
        /// The text with its lines spaced by the factor.
        /// </summary>
        internal static Foundation.NSAttributedString LineSpacingAttributedString(this string value, float lineHeightMultiple)
        {
            var style = new UIKit.NSMutableParagraphStyle { LineHeightMultiple = lineHeightMultiple };
            return new Foundation.NSAttributedString(value ?? string.Empty, new UIKit.UIStringAttributes { ParagraphStyle = style });
        }

        /// <summary>
        /// The text as a format with the values filled in.
        /// </summary>
        internal static string Build(this string format, params object[] values)
        {
            return string.Format(format, values);
        }

        /// <summary>
        /// The place of the first occurrence of the text; -1 when there is none.
        /// </summary>
        internal static int NextIndexOf(this string value, string text)
        {
            return value.IndexOf(text, System.StringComparison.Ordinal);
        }

        /// <summary>
        /// Builds the layout (DataList elements) in the main view: the template's views, bound by
        /// bind to their data, become the view's layout.
        /// </summary>
        internal static void Build(this string layout, MainView view, LayoutTemplate template, System.Action<LayoutTemplate> bind)
        {
            var built = new LayoutTemplate((float)view.Bounds.Width, view, false, "<container direction=\"vertical\">" + layout + "</container>");
            built.DataFields = template.DataFields;
            built.CMSApplicationItem = template.CMSApplicationItem;
            template.AMChildren.Clear();
            template.AMChildren.Add(built);
            view.AMChildren.Clear();
            view.AMChildren.Add(template);
            if (bind != null)
                bind(built);
            built.UpdateDataSource(new object[] { new CMSListContent(built.DefaultFieldValues ?? new System.Collections.Generic.Dictionary<string, string>()) });
            view.RaisePropertyChanged("AMChildrenLength");
        }

        /// <summary>
        /// The path of the file in the folder.
        /// </summary>
        internal static string CombineFile(this string folder, string file)
        {
            return System.IO.Path.Combine(folder, file);
        }

        /// <summary>
        /// The names without the one given.
        /// </summary>
        internal static string[] Subtract(this string[] names, string name)
        {
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(names, n => n != name));
        }

        /// <summary>
        /// The text as a format with the values filled in (string.Format).
        /// </summary>
        internal static string Fmt(this string format, params object[] values)
        {
            return string.Format(format, values);
        }

        /// <summary>
        /// Whether the text holds a template ("{field}").
        /// </summary>
        internal static bool ContainsTemplate(this string value)
        {
            return value != null && System.Text.RegularExpressions.Regex.IsMatch(value, "{[^{}]+}");
        }

        /// <summary>
        /// The text with each template ("{field}") replaced by the row's value of the field ("" when it
        /// has none); the text itself without a row.
        /// </summary>
        internal static string ReplaceTemplateWith(this string value, CMSListContent data)
        {
            if (value == null || data == null)
                return value;
            return System.Text.RegularExpressions.Regex.Replace(value, "{([^{}]+)}", m => data.Values[m.Groups[1].Value] ?? "");
        }

        /// <summary>
        /// The text filled from the row when it holds a template; the text itself otherwise.
        /// </summary>
        internal static string IfContainsTemplateReturns(this string value, CMSListContent data)
        {
            return value.ContainsTemplate() ? value.ReplaceTemplateWith(data) : value;
        }

        /// <summary>
        /// The colour of a hex text ("#RRGGBB"); null when it is none.
        /// </summary>
        internal static UIKit.UIColor ColorWithHexString(this string value)
        {
            return ColorUtility.ColorFromHex(value);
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
