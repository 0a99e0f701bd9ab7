namespace Pelvedor
{
	/// <summary>
	/// The fonts of the video lists and shelves, each read from the theme under its own name.
	/// </summary>
	internal class FontAppearance
	{
		static readonly FontAppearance current = new FontAppearance ();

		internal static FontAppearance Current {
			get { return current; }
		}

		internal AppearanceFont ChannelVideosCellDate {
			get { return new AppearanceFont ("ChannelVideosCellDate", 11f); }
		}

		internal AppearanceFont ChannelVideosTitleGrid {
			get { return new AppearanceFont ("ChannelVideosTitleGrid", 14f, true); }
		}

		internal AppearanceFont TitleList {
			get { return new AppearanceFont ("TitleList", 16f, true); }
		}

		internal AppearanceFont SubHeadDateLabel {
			get { return new AppearanceFont ("SubHeadDateLabel", 12f); }
		}
	}
}
