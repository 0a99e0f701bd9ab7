using Foundation;
using UIKit;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
    internal static class LayoutExtensions
    {
        /// <summary>
        /// Styles the row through its layout template.
        /// </summary>
        internal static void ApplyStyle<T>(this TwitterCustomCell cell, System.Action<T> apply) where T : LayoutTemplate
        {
            if (cell.Template.Style == null)
                cell.Template.Style = new Style(0, "");
            apply((T)cell.Template);
            var style = cell.Template.Style;
            if (style.BackgroundColor != null)
                cell.BackgroundColor = style.BackgroundColor.ToUIColor();
            if (style.Height > 0)
                cell.Frame = new CoreGraphics.CGRect(cell.Frame.X, cell.Frame.Y, cell.Frame.Width, style.Height);
        }

        /// <summary>
        /// Theme keys of the action bar background: its colour is stored under the key with
        /// "_color", its image under the key with "_image".
        /// </summary>
        const string THEME_HEADER_P = "actionbar_background_portrait";
        const string THEME_HEADER_L = "actionbar_background_landscape";

        /// <summary>
        ///     Gets the Backgroundinfo based on the ApplicationItem and the current Context
        /// </summary>
        internal static void BackgroundTheme(this ApplicationItem item, string name, out string color, out string image)
        {
            color = "";
            image = "";

            if (string.IsNullOrEmpty(item.Theme))
            {
                BackgroundThemeGlobal(name, out color, out image);
                return;
            }

            var theme = new ThemeBase();
            theme.UpdateCurrentAppItem(item);
            switch (name)
            {
                case "images/actionbar_background_portrait":
                case "images/actionbar_background_portrait.jpg":
                    // The item's own theme decides, scoped to the item first; a missing value is
                    // empty, as on the global path. The theme is appended, so the shared maps
                    // keep their other values.
                    theme.Load(item.Theme, true);
                    theme.PickExactPair(THEME_HEADER_P, THEME_HEADER_P, out color, out image);
                    return;
                case "images/actionbar_background_landscape":
                case "images/actionbar_background_landscape.jpg":
                    theme.Load(item.Theme, true);
                    theme.PickExactPair(THEME_HEADER_L, THEME_HEADER_L, out color, out image);
                    return;
            }
            BackgroundThemeGlobal(name, out color, out image);
        }

        /// <summary>
        /// The colour (as "#RRGGBB") and the image the loaded theme holds under the name; both
        /// empty when no theme is loaded.
        /// </summary>
        internal static void BackgroundThemeGlobal(string name, out string color, out string image)
        {
            color = "";
            image = "";
            if (!Theme.IsLoaded || string.IsNullOrEmpty(name))
                return;
            var themeColor = Theme.Colors[name];
            if (themeColor != null)
                color = themeColor.ToHexString(false);
            image = Theme.Images[name] ?? "";
        }

        /// <summary>
        /// Lays the template's views out again across the width.
        /// </summary>
        internal static void LayoutTemplate(this LayoutTemplate template, double width)
        {
            var root = template.Root;
            if (root == null)
                return;
            root.Frame = new CoreGraphics.CGRect(root.Frame.X, root.Frame.Y, (System.nfloat)width, root.Frame.Height);
            template.SetNeedsLayout();
        }
    }
}
