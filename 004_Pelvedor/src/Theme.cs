/*
 * A static front for the loaded ThemeBase. It loads theme XML, reads and writes colours, fonts and
 * images by key, and keeps caches that are cleared when the screen size, the user font offset or a
 * font changes. The named colour and font getters read the Colors and Fonts lookups and fall back
 * to system defaults. Getters that test for a theme return those defaults before one is loaded.
 * The others, and the Colors, Fonts and Images lookups themselves, need Load to have run first.
 */
using UIKit;
using Foundation;
using System.Collections.Generic;
using System;
using CoreGraphics;
using System.Linq;
namespace Pelvedor
{
	static partial class Theme
	{
		const string DefaultFontLookupKey = "Default";
		static ThemeBase theme;
		static StringLookup<string> images;
		/// <summary>
		/// A named sentinel that both text offsets start from. Load puts broodTextOffset back to
		/// it.
		/// </summary>
		const float TextOffSetEmpty = -100;
		static float broodTextOffset = TextOffSetEmpty;
		static float broodTextOffsetUser = TextOffSetEmpty;

		static Dictionary<string, DWPadding> PaddingValues;
		public static CGSize ScreenSize { get; private set; }

		/// <summary>
		/// Clears only the static images cache, not the theme's own Images lookup.
		/// </summary>
		public static void SetScreenSize (CGSize size)
		{
			ScreenSize = size;
			// throw away images
			if (images != null)
				images.Clear ();
		}


		internal static StringLookup<string> Images {
			get {
				// Created on the theme the first time it is asked for, so it exists only after
				// Load.
				return (theme.Images ?? (theme.Images = new StringLookup<string> ()));
			}
		}

		public static float BackgroundYOffset {
			get {
				// Gives 0 until a theme is loaded.
				if (theme != null)
					return theme.BackgroundYoffset;
				return 0;
			}
		}

		public static bool HasDesignerOptions {
			get {
				return theme.HasDesignerOptions;
			}
		}

		public static bool HasGlobalParallax {
			get {
				return theme.HasGlobalParallax;
			}
		}

		public static bool HasUniversalBackground {
			get {
				return theme.HasUniversalBackground;
			}
		}

		static void ClearCachePartial ()
		{
			if (images != null)
				images.Clear ();
			if (colors != null)
				colors.Clear ();
			if (fonts != null)
				fonts.Clear ();
		}

		/// <summary>
		/// Does what ClearCachePartial does, and also disposes the navigation and tab bar held by
		/// Utils.
		/// </summary>
		static void ClearCacheInternal ()
		{
			ClearCachePartial ();
			Utils.Instance.DisposeNavigation ();
			Utils.Instance.DisposeTabBar ();
		}

		public static float UserFontSizeOffset {
			set {
				// Only an actual change of value clears the caches. Setting the same offset again
				// does nothing.
				if (broodTextOffsetUser != value) {
					broodTextOffsetUser = value;
					ClearCachePartial ();
				}
			}
		}

		internal static void Load (string xml, bool append = false, string prefix = "")
		{
			// A non-append load throws the old theme away and resets every cache and
			// broodTextOffset. broodTextOffsetUser keeps its value. An append load keeps the
			// current theme and merges into it, and creates one only if none exists yet.
			if (!append) {
				// if widget can override it self, it needs to reload, broodtextoffsetuser is here for custom user setting
				theme = null;
				ClearCacheInternal ();
				broodTextOffset = TextOffSetEmpty;
			}
			theme = theme ?? new ThemeBase ();

			theme.Load (xml, append, prefix);

		}

		internal static void SetImage (string key, string image, ApplicationItem item = null)
		{
			// Drops the "_noncached" entry for the key first, so a stale image is not served after
			// the value changes.
			Images.Remove (key + "_noncached");
			theme.SetImage (key, image, item);
		}

		internal static void RemoveValue (string key, ApplicationItem item = null)
		{
			Images.Remove (key + "_noncached");
			theme.RemoveValue (key);
		}

		internal static void SaveTheme ()
		{
			theme.Save ();
		}

		internal static void SetCurrentAppItem (ApplicationItem appItem)
		{
			ClearCacheInternal ();
		}

		internal static void SetValue (string key, string value, ApplicationItem model = null)
		{
			theme.SetValue (key, value, model);
		}

		/// <summary>
		/// Gives a label the colour and font the theme has under the style key; keys the theme
		/// lacks leave the label as it is.
		/// </summary>
		internal static void ApplyThemeToView (UIView view, string styleKey)
		{
			var label = view as UILabel;
			// Does nothing for a non-label, an unloaded theme or a null key. A font the theme
			// names keeps the label's current point size, or the system size if the label has no
			// font.
			if (label == null || !IsLoaded || styleKey == null)
				return;
			if (Colors.ContainsKey (styleKey))
				label.TextColor = Colors [styleKey];
			if (Fonts.ContainsKey (styleKey) && !string.IsNullOrEmpty (Fonts [styleKey]))
				label.Font = UIFont.FromName (Fonts [styleKey], label.Font != null ? label.Font.PointSize : UIFont.SystemFontSize);
		}

		internal static StringLookup<UIColor> Colors {
			get {
				return (theme.Colors ?? (theme.Colors = new StringLookup<UIColor> ()));
			}
		}

    internal static StringLookup<string> Fonts
    {
      get
      {
        return (theme.Fonts ?? (theme.Fonts = new StringLookup<string>()));
      }
    }

		static StringLookup<UIColor> colors;
		static StringLookup<string> fonts;
		internal static Dictionary<string,FontDefinition> CustomFontList; 

		internal static Dictionary<string,FontDefinition> AvailableCustomFontList;

		/// <summary>
		/// Lists every installed font family and face name to the console. A Roboto family is
		/// recorded as available only when all three of its faces are installed. For example,
		/// Roboto and Roboto-Bold without Roboto-Italic leaves Roboto out. The list is rebuilt from
		/// empty on each call.
		/// </summary>
		public static void DoWeHaveIOS6Fonts ()
		{
			NSArray families = NSArray.FromStrings (UIFont.FamilyNames);
      AvailableCustomFontList = new Dictionary<string, FontDefinition>();

			NSObject item;
			bool hasRobotoRegular = false;
			bool hasRobotoBold = false;
			bool hasRobotoItalic = false;

			bool hasRobotoLightRegular = false;
			bool hasRobotoLightBold = false;
			bool hasRobotoLightItalic = false;

			bool hasRobotoCondensedRegular = false;
			bool hasRobotoCondensedBold = false;
			bool hasRobotoCondensedItalic = false;

			for (nuint i = 0; i < families.Count; i++) {
				item = families.GetItem<NSObject> (i);
				Console.Write ("{0}:\n", item.ToString ());

				NSArray fontNames = NSArray.FromStrings (UIFont.FontNamesForFamilyName (item as NSString));
				for (nuint j = 0; j < fontNames.Count; j++) {
					NSObject name = fontNames.GetItem<NSObject> (j);
					Console.Write ("  {0}\n", name.ToString ());

					if ("Roboto" == name.ToString())
						hasRobotoRegular = true;

					if ("Roboto-Bold" == name.ToString())
						hasRobotoBold = true;

					if ("Roboto-Italic" == name.ToString())
						hasRobotoItalic = true;

					if ("RobotoLight" == name.ToString())
						hasRobotoLightRegular = true;

					if ("RobotoLight-Bold" == name.ToString())
						hasRobotoLightBold = true;

					if ("RobotoLight-Italic" == name.ToString())
						hasRobotoLightItalic = true;

					if ("RobotoCondensed-Regular" == name.ToString())
						hasRobotoCondensedRegular = true;

					if ("RobotoCondensed-Bold" == name.ToString())
						hasRobotoCondensedBold = true;

					if ("RobotoCondensed-Italic" == name.ToString())
						hasRobotoCondensedItalic = true;

				}
			}

			//Check roboto
			if(hasRobotoRegular && hasRobotoBold && hasRobotoItalic)
				AvailableCustomFontList.Add("Roboto",new FontDefinition("Roboto","Roboto","Roboto-Bold","Roboto-Italic"));

			//Check Roboto light
			if(hasRobotoLightRegular && hasRobotoLightBold && hasRobotoLightItalic)
				AvailableCustomFontList.Add("RobotoLight",new FontDefinition("RobotoLight","RobotoLight","RobotoLight-Bold","RobotoLight-Italic"));

			//Check Roboto condensed
			if(hasRobotoCondensedRegular && hasRobotoCondensedBold && hasRobotoCondensedItalic)
				AvailableCustomFontList.Add("RobotoCondensed",new FontDefinition("RobotoCondensed","RobotoCondensed-Light","RobotoCondensed-Bold","RobotoCondensed-Italic"));
		}

		internal static void SetFont (string name, string font = DefaultFontLookupKey)
		{
      // Rewrites the font and rebuilds CustomFontList with its three Roboto entries only when the
      // key is missing or holds a different name. The caches are cleared and the theme is saved on
      // every call.
      if (!Fonts.ContainsKey(font) || Fonts[font] != name)
      {
        Fonts[font] = name;
        CustomFontList = null;

        CustomFontList = new Dictionary<string, FontDefinition>();
        CustomFontList.Add("Roboto", new FontDefinition("Roboto","Roboto","Roboto-Bold","Roboto-Italic"));
        CustomFontList.Add("Roboto Light", new FontDefinition("RobotoLight", "RobotoLight", "RobotoLight-Bold", "RobotoLight-Italic"));
        CustomFontList.Add("Roboto Condenced", new FontDefinition("RobotoCondensed", "RobotoCondensed-Light", "RobotoCondensed-Bold", "RobotoCondensed-Italic"));
      }

      ClearCachePartial();
      theme.Save();
    }


		public static bool HasTransparantNavigationBar {
			get {
				return theme.HasTransparantNavigationBar;
			}
		}

		#region Colors and strings
		#region Getters
		public static UIColor ContrastingCellColor {
			// Each colour getter returns the theme colour under its own key, or a fixed default.
			// This one defaults to clear, and most of the others default to black.
			get { return Colors.Get ("ContrastingCellColor") ?? UIColor.Clear; }
		}

		public static UIColor TitleColor {
			get { return Colors.Get ("TitleColor") ?? UIColor.Black; }
		}

		public static UIColor SubTitleColor {
			get { return Colors.Get ("SubTitleColor") ?? UIColor.Black; }
		}

		public static UIColor BodyColor {
			get { return Colors.Get ("BodyColor") ?? UIColor.Black; }
		}

		public static UIColor TextEntryColor {
			get { return Colors.Get ("TextEntryColor") ?? UIColor.Black; }
		}

		public static UIColor SubscriptColor {
			get { return Colors.Get ("SubscriptColor") ?? UIColor.Black; }
		}

		public static UIColor LinkColor {
			get { return Colors.Get ("LinkColor") ?? UIColor.Black; }
		}

		public static UIColor IconColor {
			get { return Colors.Get ("IconColor") ?? UIColor.Black; }
		}

		public static UIColor DetailMessageColor {
			// This getter and the later ones like it test for a loaded theme first, so they return
			// the default before Load instead of reaching the theme.
			get { return (theme != null ? Colors.Get ("DetailMessageColor") : null) ?? UIColor.Black; }
		}

		public static UIColor VotingResultButtonColor {
			get { return (theme != null ? Colors.Get ("VotingResultButtonColor") : null) ?? UIColor.Black; }
		}

		/// <summary>
		/// The theme's font for the main line of a two-line list cell, at the system size; the
		/// bold system font when the theme names none.
		/// </summary>
		public static UIFont ListCellDoubleLineMainLabelFont {
			get {
				var name = theme != null && Fonts.ContainsKey ("ListCellDoubleLineMainLabel") ? Fonts ["ListCellDoubleLineMainLabel"] : null;
				// A missing or empty name, or one UIFont.FromName cannot resolve, falls back to
				// the bold system font at the system size.
				return (string.IsNullOrEmpty (name) ? null : UIFont.FromName (name, UIFont.SystemFontSize)) ?? UIFont.BoldSystemFontOfSize (UIFont.SystemFontSize);
			}
		}

		public static UITextAlignment ListCellDoubleLineMainLabelAlignment {
			get { return UITextAlignment.Left; }
		}

		public static UIImage DisclosureIndicatorImage {
			// Looked up by the hex form of TextEntryColor, with a tinted arrow as the fallback
			// argument. That tinted arrow is built on every read, because the argument is
			// evaluated before the lookup.
			get { return disclosureIndicatorImages.Get (TextEntryColor.ToHexString (), UIImage.FromBundle ("Images/Arrow.png").ChangeColor (TextEntryColor)); }
		}

		#endregion


		static Dictionary<string, UIImage> disclosureIndicatorImages = new Dictionary<string, UIImage> ();
		#endregion

		public static void ClearCache ()
		{
			ClearCachePartial ();
		}

		/// <summary>
		/// Compares by reference with the shared light theme object.
		/// </summary>
		internal static bool IsLightTheme { get { return theme == ThemeBase.Light; } }
		internal static bool IsLoaded { get { return theme != null; } }

		internal static void SetBackgroundImage (UIView view, string key, bool forceRefresh = false)
		{
			SetBackgroundImageFromValue (view, Resolve (key), forceRefresh);
		}

		/// <summary>
		/// The image (or colour) the theme holds for the key; "" when it holds neither.
		/// </summary>
		static string Resolve (string key)
		{
			// For example, key "Header" first tries "Header_image". If that comes back "", the
			// plain "Header" value is used.
			if (theme == null || string.IsNullOrEmpty (key))
				return "";
			var image = theme.PickExactKey (key + "_image");
			return image != "" ? image : theme.PickExactKey (key);
		}

		/// <summary>
		/// A value starting with '#' is a colour and becomes the view's background colour; any
		/// other value names an image, shown behind the view's content by a background manager.
		/// An empty value leaves the view as it is. The same image is not set twice unless
		/// forceRefresh is given.
		/// </summary>
		internal static void SetBackgroundImageFromValue (UIView view, string imageValue, bool forceRefresh = false)
		{
			if (view == null || string.IsNullOrEmpty (imageValue))
				return;
			if (imageValue.StartsWith ("#")) {
				var color = ColorUtility.ColorFromHex (imageValue);
				if (color != null)
					view.BackgroundColor = color;
				return;
			}
			// An existing background manager is reused. The same value without forceRefresh
			// returns early, so the image is not set twice.
			var manager = view.Subviews.OfType<BackgroundManager> ().FirstOrDefault ();
			if (manager != null && manager.ImageValue == imageValue && !forceRefresh)
				return;
			if (manager == null) {
				// The manager lies behind the view's content and holds the background views.
				manager = new BackgroundManager (view) { Frame = view.Bounds };
				manager.InitByView (manager);
				view.InsertSubview (manager, 0);
			}
			manager.ImageValue = imageValue;
			// The view's current background colour, or clear if it has none, goes to the
			// background holder together with the image value.
			manager.SetBackground (new BackgroundHolder (imageValue, view.BackgroundColor ?? UIColor.Clear), !forceRefresh);
		}

		/// <summary>
		/// With an item (and saveToAppItem), the colour is kept under that item's key; otherwise
		/// it goes to the global theme.
		/// </summary>
		internal static void SetColor (string key, UIColor color, ApplicationItem item = null, bool saveToAppItem = false)
		{
			theme.SetColor (key, color, saveToAppItem, item);
		}

		public static UIColor DetailColor {
			get { return (theme != null ? Colors.Get ("DetailColor") : null) ?? UIColor.Black; }
		}

		public static UIColor BackgroundColor {
			get { return (theme != null ? Colors.Get ("BackgroundColor") : null) ?? UIColor.White; }
		}

		public static UIColor VideoDetailTitleColor {
			// Tries the theme's own key, then TitleColor, then black. VideoDetailSubHeadTextColor
			// follows the same chain with SubTitleColor.
			get { return (theme != null ? Colors.Get ("VideoDetailTitleColor") ?? TitleColor : null) ?? UIColor.Black; }
		}

		public static UIColor VideoDetailSubHeadTextColor {
			get { return (theme != null ? Colors.Get ("VideoDetailSubHeadTextColor") ?? SubTitleColor : null) ?? UIColor.Black; }
		}

		/// <summary>
		/// The theme's font for a video's title, at the system size; the bold system font when the
		/// theme names none.
		/// </summary>
		public static UIFont VideoDetailTitleFont {
			get {
				var name = theme != null && Fonts.ContainsKey ("VideoDetailTitle") ? Fonts ["VideoDetailTitle"] : null;
				return (string.IsNullOrEmpty (name) ? null : UIFont.FromName (name, UIFont.SystemFontSize)) ?? UIFont.BoldSystemFontOfSize (UIFont.SystemFontSize);
			}
		}

		public static UIFont VideoDetailSubHeadFont {
			get {
				var name = theme != null && Fonts.ContainsKey ("VideoDetailSubHead") ? Fonts ["VideoDetailSubHead"] : null;
				// Uses the small system size. The fallback is the regular system font, not the
				// bold one.
				return (string.IsNullOrEmpty (name) ? null : UIFont.FromName (name, UIFont.SmallSystemFontSize)) ?? UIFont.SystemFontOfSize (UIFont.SmallSystemFontSize);
			}
		}

		public static UIColor ListCellBackgroundColor {
			get { return (theme != null ? Colors.Get ("ListCellBackgroundColor") : null) ?? UIColor.Clear; }
		}

		public static UIFont ListCellDoubleLineMinusButtonFont {
			get { return UIFont.SystemFontOfSize (UIFont.SystemFontSize); }
		}

		public static UIColor ListCellDoubleLineMinusButtonTextColor {
			get { return (theme != null ? Colors.Get ("ListCellDoubleLineMinusButtonTextColor") : null) ?? UIColor.Black; }
		}

		/// <summary>
		/// The colours read from the theme under their own names.
		/// </summary>
		public static ColorAppearance Current {
			get { return ColorAppearance.Current; }
		}
	}

	/// <summary>
	/// Names the three faces of one family. Bold and Italic default to null when they are not
	/// given.
	/// </summary>
	class FontDefinition
	{
		public string Regular;
		public string Bold;
		public string Italic;
		public string FamilyName;
		public FontDefinition (string FamilyName, string Regular, string Bold = null, string Italic = null)
		{
			this.Regular = Regular;
			this.Bold = Bold;
			this.Italic = Italic;
			this.FamilyName = FamilyName;
		}
	}
}
