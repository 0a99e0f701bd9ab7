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

		internal AppearanceColor LineStroke {
			get { return new AppearanceColor ("LineStroke", UIColor.LightGray); }
		}

		internal AppearanceColor SubHeadDateLabel {
			get { return new AppearanceColor ("SubHeadDateLabel", UIColor.White); }
		}

		internal AppearanceColor GridVideoCellShade {
			get { return new AppearanceColor ("GridVideoCellShade", UIColor.Black.ColorWithAlpha (0.5f)); }
		}

		internal AppearanceColor SettingsRowPressColor {
			get { return new AppearanceColor ("SettingsRowPressColor", UIColor.LightGray); }
		}
	}
}
