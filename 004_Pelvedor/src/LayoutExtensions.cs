using Foundation;
using UIKit;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
    internal static class LayoutExtensions
    {
        /// <summary>
        ///     Gets the Backgroundinfo based on the ApplicationItem and the current Context
        /// </summary>
        internal static void BackgroundTheme(this ApplicationItem item, string name, out string color, out string image)
        {
            color = "";
            image = "";

            if (item.ColorTheme == null)
            {
                BackgroundThemeGlobal(name, out color, out image);
                return;
            }

            switch (name)
            {
                case "images/actionbar_background_portrait":
                case "images/actionbar_background_portrait.jpg":
                    // Either value is null when the theme has no entry with that name, unlike the
                    // empty string from the global path.
                    color = item.ColorTheme.FirstOrDefault(t => t.Name == Global.THEME_HEADER_COLOR_P)?.Value;
                    image = item.ColorTheme.FirstOrDefault(t => t.Name == Global.THEME_HEADER_IMAGE_P)?.Value;
                    return;
                case "images/actionbar_background_landscape":
                case "images/actionbar_background_landscape.jpg":
                    color = item.ColorTheme.FirstOrDefault(t => t.Name == Global.THEME_HEADER_COLOR_L)?.Value;
                    image = item.ColorTheme.FirstOrDefault(t => t.Name == Global.THEME_HEADER_IMAGE_L)?.Value;
                    return;
            }
            BackgroundThemeGlobal(name, out color, out image);
        }

        /// <summary>
        /// Colour is stored under the name itself and the image under the name with a trailing "$",
        /// e.g. "x" and "x$".
        /// </summary>
        internal static void BackgroundThemeGlobal(string name, out string color, out string image)
        {
            color = "";
            image = "";
            if (Global.Theme.ContainsKey(name))
                color = Global.Theme[name];
            if (Global.Theme.ContainsKey(name + "$"))
                image = Global.Theme[name + "$"];
        }
    }
}
