/*
 * Gives the look of one application item: colours, images, fonts and navigation bar settings read
 * from the item's ThemeBase, with fixed fallbacks. Most colours go through Color and most strings
 * through Value, which answer null or "" when there is no theme. A style built from an item
 * subscribes to the item's StyleUpdated event, which rebuilds the theme and the small colors
 * lookup. Shared navigation bar styles and the style of the page in front are reached through
 * static members.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
	partial class Style
	{
		/// <summary>
		/// Holds only the "Default" and "Title" entries that Init builds; theme colours are read
		/// through Color instead.
		/// </summary>
		StringLookup<UIColor> colors;

		internal StringLookup<UIColor> Colors { get { return colors; } }

		public bool HasTransparantNavigationBar { get { return theme == ThemeBase.Light; } }

		/// <summary>
		/// The theme the style reads its values from.
		/// </summary>
		internal ThemeBase CurrentTheme { get { return theme; } }

		internal ThemeBase Brood { get { return ThemeBase.Brood; } }

		/// <summary>
		/// A cell's content view as the theme draws it: clear, over the cell's own background.
		/// </summary>
		internal UIView GetDefaultCellContentView ()
		{
			return new UIView { BackgroundColor = UIColor.Clear };
		}

		public UIColor ContrastingCellColor { get { return Color ("ContrastingCellColor"); } }

		/// <summary>
		/// The gap in points between the image and the title of a button that stacks them.
		/// </summary>
		internal nfloat ImageTitleSpacing { get; set; } = 4;

		public UIColor TitleColor { get { return Color ("TitleColor"); } }
		public UIColor SubTitleColor {
			get { return Color ("SubTitleColor"); }
		}
		public UIColor BodyColor {
			get { return Color ("BodyColor"); }
		}
		public UIColor TextEntryColor {
			get { return Color ("TextEntryColor"); }
		}

		public UIColor SubscriptColor {
			get { return Color ("SubscriptColor"); }
		}

		public UIColor LinkColor {
			get { return Color ("LinkColor"); }
		}

		public UIColor IconColor {
			get { return Color ("IconColor"); }
		}
		public UIColor NavigationBarTintColor {
			get { return Color ("NavigationBarTintColor"); }
		}

		/// <summary>
		/// The colour the item's theme gives under the name; null when it gives none, so the
		/// caller keeps its own.
		/// </summary>
		UIColor Color (string name)
		{
			// Reads the theme's own colours, not the colors field.
			return theme != null ? theme.Colors.Get (name) : null;
		}

		/// <summary>
		/// The screen background of the item's theme: its Background image, else its Background
		/// value (an image, or a colour as "#RRGGBB"); "" when it has none.
		/// </summary>
		internal string Background {
			get {
				if (theme == null)
					return "";
				// An empty Background_image falls through to Background: with no image and
				// Background "#000000" the result is "#000000".
				var image = theme.PickExactKey ("Background_image");
				return image != "" ? image : theme.PickExactKey ("Background");
			}
		}

		UIImage disclosureIndicatorImage;

		public UIImage DisclosureIndicatorImage {
			get { return disclosureIndicatorImage; }
			internal set {
				disclosureIndicatorImage = value;
			}
		}

		const string DefaultFontLookupKey = "Default";

		StringLookup<string> images;

		ThemeBase theme;
		ApplicationItem context;

		/// <summary>
		/// Rebuilds the theme from the given item, while Init reads the stored context, which this
		/// call does not change.
		/// </summary>
		internal void SetAppItem (ApplicationItem item) {
			theme = new ThemeBase (item);
			Init ();
		}

		/// <summary>
		/// Each StyleUpdated rebuilds from the same item the style was created for.
		/// </summary>
		void OnItemUpdated (object sender, EventArgs e)
		{
			SetAppItem (context);
		}

		internal bool IsLightTheme {
			get {
				return theme == ThemeBase.Light;
			}
		}

		/// <summary>
		/// Dark under the light text of a light theme, white otherwise.
		/// </summary>
		internal DWColor WindowBackgroundColor {
			get { return (IsLightTheme ? UIColor.Black : UIColor.White).GetDWColor (); }
		}

		internal TableCellSelectionStyle TableCellSelection { get; } = new TableCellSelectionStyle ();

		/// <summary>
		/// Builds a style with no item and no theme, as the shared basic, moving and colorful_basic
		/// styles are; its Color answers null, its Value answers "", and prefix is not stored.
		/// </summary>
		internal Style (int dummy, string prefix)
		{
		}

		internal Style (ApplicationItem context)
		{
			// Subscribing keeps the style following later updates of the item, and the item's
			// event holds a reference to the style from then on.
			context.StyleUpdated += this.OnItemUpdated;
			this.context = context;

			this.colors = new StringLookup<UIColor> ();

			var item = context;

			var titleProps = item ["texttitle"];
			var titleString = (titleProps != null) ? titleProps : null;

			colors.Add ("Default", UIColor.White);

			theme = new ThemeBase (item);
			if (theme == ThemeBase.Light) {
				colors.Add ("Title", UIColor.LightTextColor);
			} else {
				colors.Add("Title", UIColor.FromRGB (0x99, 0x99, 0x99));
			}

			// Init clears colors and adds the same two entries again, so the lookup ends with one
			// of each.
			Init ();
		}

		void Init()
		{
			// Clearing first lets Init run again on every theme update and start from empty.
			colors.Clear ();

			var item = context ?? new ApplicationItem ();

			var titleProps = item ["texttitle"];
			var titleString = (titleProps != null) ? titleProps : null;

			colors.Add("Default", UIColor.White);

			// The title colour depends only on whether the theme is ThemeBase.Light.
			if (theme == ThemeBase.Light) {
				colors.Add ("Title", UIColor.LightTextColor);
			} else {
				colors.Add("Title", UIColor.FromRGB (0x99, 0x99, 0x99));
			}
		}

		internal StringLookup<string>Images { get { return images; } }

		public UIColor SwitchOnColor {
			get { return Color ("SwitchOnColor"); }
		}

		public UIColor BlockBackgroundColor {
			get { return Color ("BlockBackgroundColor"); }
		}

		public UIColor BlockTextColor {
			get { return Color ("BlockTextColor"); }
		}

		/// <summary>
		/// The font of a block of input (a picker's field): the system font.
		/// </summary>
		public UIFont BlockFont {
			get { return UIFont.SystemFontOfSize (UIFont.SystemFontSize); }
		}

		/// <summary>
		/// The look of a picker wheel's bar and its Done button, from the item's theme colours.
		/// </summary>
		internal PickerStyle Picker {
			// A new PickerStyle on every read; either colour is null when the theme gives none.
			get { return new PickerStyle (Color ("PickerTabColor"), Color ("PickerDoneColor")); }
		}

		/// <summary>
		/// The language of the device: Dutch, else English.
		/// </summary>
		internal Language Language {
			get { return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "nl" ? Language.NL : Language.EN; }
		}
	
		/// <summary>
		/// The theme's own named values (e.g. "Buttons").
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, object> Properties { get; } = new System.Collections.Generic.Dictionary<string, object>();

		/// <summary>
		/// Forgets the theme's named value; a name it does not hold is passed over.
		/// </summary>
		internal void RemoveValue (string name)
		{
			Properties.Remove (name);
		}

		internal void SetValue (string name, object value)
		{
			// Overwrites any value already held under the name.
			Properties [name] = value;
		}

		/// <summary>
		/// The theme's named value; null when it holds none.
		/// </summary>
		internal object Get (string name)
		{
			object value;
			return Properties.TryGetValue (name, out value) ? value : null;
		}

		/// <summary>
		/// The light text colour of the item's theme (FontColorLight).
		/// </summary>
		public UIColor FontColorLight {
			get { return Color ("FontColorLight"); }
		}

		/// <summary>
		/// The name the style is known by in the theme (e.g. "FacebookCell").
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// The styles the navigation bar falls back to: basic (an app opening from a start page),
		/// moving (the others) and the colourful style the setting "Style" may ask for.
		/// </summary>
		internal static readonly Style basic = new Style (0, "basic");
		internal static readonly Style moving = new Style (0, "moving");
		internal static readonly Style colorful_basic = new Style (0, "colorful_basic");

		/// <summary>
		/// The style of the page in front; none before a page is shown.
		/// </summary>
		internal static Style Current {
			get { return WidgetBase.CurrentPage != null ? WidgetBase.CurrentPage.Theme : null; }
		}

		/// <summary>
		/// A value of the item's theme by name; "" when it has none.
		/// </summary>
		string Value (string name)
		{
			return theme != null ? theme.PickExactKey (name) : "";
		}

		/// <summary>
		/// The style's font sizes.
		/// </summary>
		internal StyleFonts Font { get; } = new StyleFonts ();

		/// <summary>
		/// The colours of form elements (the theme's SliderSevereTextColor).
		/// </summary>
		internal FormElementStyle FormElement {
			get { return new FormElementStyle (Color ("SliderSevereTextColor")); }
		}

		/// <summary>
		/// The theme's tiles of the menu ("Tiles"); "" when it has none.
		/// </summary>
		public string tiles {
			get { return Value ("Tiles"); }
		}

		/// <summary>
		/// The navigation bar's text colour by name ("white", "black" ...): the theme's NavbarTextColor, else white.
		/// </summary>
		public string navbarTextColor {
			get { var value = Value ("NavbarTextColor"); return value != "" ? value : "white"; }
		}

		/// <summary>
		/// The kind of the navigation bar's background: a gradient or an image where the theme's
		/// NavbarBackground says so, else a colour.
		/// </summary>
		public NavbarBackground navbarBackground {
			get {
				NavbarBackground kind;
				// Parsing ignores case; an empty or unknown value falls back to Color.
				return Enum.TryParse (Value ("NavbarBackground"), true, out kind) ? kind : NavbarBackground.Color;
			}
		}

		/// <summary>
		/// The navigation bar's colour: the theme's navigation bar tint, else dark blue.
		/// </summary>
		public UIColor navbarBackgroundColor {
			get { return NavigationBarTintColor ?? UIColor.FromRGB (0x1F, 0x4E, 0x79); }
		}

		public UIColor navbarTopColor {
			// Each end of the gradient falls back to navbarBackgroundColor, which falls back to
			// the tint and then to its fixed colour.
			get { return Color ("NavbarTopColor") ?? navbarBackgroundColor; }
		}

		public UIColor navbarBottomColor {
			get { return Color ("NavbarBottomColor") ?? navbarBackgroundColor; }
		}

		/// <summary>
		/// The image of the navigation bar's background (the theme's NavbarBackgroundImage); "" when it has none.
		/// </summary>
		public string navbarBackgroundImage {
			get { return Value ("NavbarBackgroundImage"); }
		}

		/// <summary>
		/// The colour class of the bar ("gray", "clear" ...); "" when the theme gives none.
		/// </summary>
		public string navbarColorClass {
			get { return Value ("NavbarColorClass"); }
		}

		/// <summary>
		/// The image shown as the title of a page without a title (the theme's NavbarTitleImage); "" when it has none.
		/// </summary>
		public string navbarTitleImage {
			get { return Value ("NavbarTitleImage"); }
		}

		/// <summary>
		/// The height and background colour a styled row takes (0 and null leave them).
		/// </summary>
		internal nfloat Height { get; set; }

		internal AppearanceColor BackgroundColor { get; set; }
	}
}
