using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The colours of the video lists and shelves, each read from the theme under its own name.
	/// </summary>
	internal class ColorAppearance
	{
		static readonly ColorAppearance current = new ColorAppearance ();

		internal static ColorAppearance Current {
			get { return current; }
		}

		internal AppearanceColor ChannelVideosCell {
			get { return new AppearanceColor ("ChannelVideosCell", UIColor.White); }
		}

		internal AppearanceColor ChannelVideosCellDate {
			get { return new AppearanceColor ("ChannelVideosCellDate", UIColor.Gray); }
		}

		internal AppearanceColor ChannelVideosPlayButton {
			get { return new AppearanceColor ("ChannelVideosPlayButton", UIColor.Black); }
		}

		internal AppearanceColor ChannelVideosTitle {
			get { return new AppearanceColor ("ChannelVideosTitle", UIColor.Black); }
		}

		internal AppearanceColor ChannelVideosTitleColor {
			get { return new AppearanceColor ("ChannelVideosTitleColor", UIColor.Black.ColorWithAlpha (0.6f)); }
		}

		internal AppearanceColor GeneralBackgroundColor {
			get { return new AppearanceColor ("GeneralBackgroundColor", UIColor.White); }
		}

		internal AppearanceColor LineStroke {
			get { return new AppearanceColor ("LineStroke", UIColor.LightGray); }
		}

		internal AppearanceColor SubHeadDateLabel {
			get { return new AppearanceColor ("SubHeadDateLabel", UIColor.White); }
		}

		internal AppearanceColor GridVideoCellShade {
			get { return new AppearanceColor ("GridVideoCellShade", UIColor.Black.ColorWithAlpha (0.5f)); }
		}

		internal AppearanceColor ButtonLabel {
			get { return new AppearanceColor ("ButtonLabel", UIColor.White); }
		}

		internal AppearanceColor ButtonBackground {
			get { return new AppearanceColor ("ButtonBackground", UIColor.FromRGB (29, 161, 242)); }
		}

		internal AppearanceColor BarParentBackground {
			get { return new AppearanceColor ("BarParentBackground", UIColor.FromRGB (240, 240, 240)); }
		}

		internal AppearanceColor Ondertitel {
			get { return new AppearanceColor ("Ondertitel", UIColor.Gray); }
		}

		internal AppearanceColor ContentHead {
			get { return new AppearanceColor ("ContentHead", UIColor.Black); }
		}

		internal AppearanceColor CardLines {
			get { return new AppearanceColor ("CardLines", UIColor.LightGray); }
		}

		internal AppearanceColor TwitterShadeColor {
			get { return new AppearanceColor ("TwitterShadeColor", UIColor.White.ColorWithAlpha (0.7f)); }
		}

		internal AppearanceColor SettingsRowPressColor {
			get { return new AppearanceColor ("SettingsRowPressColor", UIColor.LightGray); }
		}

		readonly System.Collections.Generic.Dictionary<System.Type, object> widgets = new System.Collections.Generic.Dictionary<System.Type, object> ();

		/// <summary>
		/// Shows the theme's message of the setting (its text) to the user, on the main thread.
		/// </summary>
		internal void ApplySetting (string setting)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread (() =>
				new UIAlertView (string.Empty, Widget.Instance.Translate (setting, "settings", setting), null, "OK").Show ());
		}

		/// <summary>
		/// The theme's text of the button; the key is its default text.
		/// </summary>
		internal object GetButtonText (string key)
		{
			return Widget.Instance.Translate (key, "buttons", key);
		}

		/// <summary>
		/// The kept settings of the module (ModuleDefinition), one object of its type for the app.
		/// </summary>
		internal object GetWidget (System.Type module)
		{
			lock (widgets) {
				object settings;
				if (!widgets.TryGetValue (module, out settings))
					widgets [module] = settings = System.Activator.CreateInstance (module);
				return settings;
			}
		}
	}
}
