using System;

using Foundation;
using UIKit;

namespace Pelvedor.New
{
	/// <summary>
	/// Menu and list cell: a title, a second line and an optional icon, with a disclosure mark for
	/// items that open a page of their own.
	/// </summary>
	class DWDoubleListItemWithImage : UITableViewCell
	{
		public DWDoubleListItemWithImage (UITableViewCellStyle style, NSString reuseIdentifier) : base (style, reuseIdentifier)
		{
		}

		public DWDoubleListItemWithImage (UITableViewCellStyle style, string reuseIdentifier) : base (style, reuseIdentifier)
		{
		}

		/// <summary>
		/// Shows the item: its caption, its short description and, unless hideIcon, the image it
		/// names (hasIcon tells whether one was found). The layout's font is used when given.
		/// </summary>
		internal void Update (ApplicationItem item, out bool hasIcon, bool hideIcon, MenuLayoutData layout)
		{
			TextLabel.Text = item.Caption;
			if (layout != null) {
				TextLabel.Font = layout.Font;
				if (layout.MaxLinesTitle > 0)
					TextLabel.Lines = layout.MaxLinesTitle;
			}
			DetailTextLabel.Text = item.DescriptionShort ?? string.Empty;

			var icon = hideIcon || string.IsNullOrEmpty (item.Image) ? null : UIImage.FromBundle (item.Image);
			ImageView.Image = icon;
			hasIcon = icon != null;

			// Only an item with a widget opens a page; the others are plain rows.
			Accessory = string.IsNullOrEmpty (item.Widget) ? UITableViewCellAccessory.None : UITableViewCellAccessory.DisclosureIndicator;
		}

		/// <summary>
		/// A cell drawn as a view of its own, for an ApplicationItem or a CMSListContent: the image
		/// of the item over its title, sized as given; extraHeight is the room below for more text.
		/// </summary>
		internal DWDoubleListItemWithImage (object item, CoreGraphics.CGSize size, nfloat extraHeight) : base (UITableViewCellStyle.Default, (string)null)
		{
			BuildHolder (size, extraHeight);

			// The image of an item is its Image, else its property Image (a name or an image id of
			// the backend); a row's is its ImageId.
			var applicationItem = item as ApplicationItem;
			var content = item as CMSListContent;
			string image = null;
			if (applicationItem != null) {
				TitleLabel.Text = applicationItem.Caption;
				image = applicationItem.Image ?? applicationItem ["Image"];
			} else if (content != null) {
				TitleLabel.Text = content.Name;
				image = content.ImageId;
			}
			if (!string.IsNullOrEmpty (image)) {
				imageLoader = new DWImageView (image, false, (sender, hasImage) => {
					if (hasImage && imageLoader != null && imageLoader.Image != null)
						ImageView.Image = imageLoader.Image;
				});
			}
			PerformLayout (new CoreGraphics.CGSize (Frame.Width, Frame.Height));
		}

		/// <summary>
		/// Makes the views of the cell for the size: its title, info arrow and image, laid out by
		/// BindHolder.
		/// </summary>
		protected void BuildHolder (CoreGraphics.CGSize size, nfloat extraHeight)
		{
			widgetSize = size;
			Frame = new CoreGraphics.CGRect (0, 0, size.Width, size.Height + extraHeight);
			TitleLabel = new UILabel ();
			AddSubview (TitleLabel);
			CellInfoButton = new UIButton ();
			AddSubview (CellInfoButton);
			AddSubview (ImageView);
			BindHolder (null);
		}

		DWImageView imageLoader;

		/// <summary>
		/// The theme's set names of the cell's title, its second line and its image.
		/// </summary>
		internal string LeftTAG { get; set; }

		internal string RightTAG { get; set; }

		internal string ImageTAG { get; set; }

		/// <summary>
		/// The title and second line get the fonts of the theme's sets of their tags.
		/// </summary>
		internal void ApplyTheme ()
		{
			Title.Font = ThemeContext.Current.GetFontOrDefault (LeftTAG, Title.Font);
			Subtitle.Font = ThemeContext.Current.GetFontOrDefault (RightTAG, Subtitle.Font);
		}

		internal UILabel Title { get { return TextLabel; } }

		internal UILabel Subtitle { get { return DetailTextLabel; } }

		UIImageView image;

		/// <summary>
		/// The cell's image: the one it made itself, else its own image view.
		/// </summary>
		internal UIImageView Image { get { return image ?? ImageView; } set { image = value; } }

		/// <summary>
		/// The size the cell was made for.
		/// </summary>
		protected CoreGraphics.CGSize widgetSize;

		protected bool showAdditionalInfo;

		/// <summary>
		/// The info arrow stays hidden when set.
		/// </summary>
		protected bool hideArrow;

		protected float normalTitleFontSize;

		protected float normalSubTitleFontSize;

		/// <summary>
		/// The title of the item.
		/// </summary>
		public UILabel TitleLabel { get; private set; }

		/// <summary>
		/// The arrow that tells the item has more to show.
		/// </summary>
		public UIButton CellInfoButton { get; private set; }

		/// <summary>
		/// The colour of the app's list cells.
		/// </summary>
		protected System.Drawing.Color CellColor {
			get { return Initializer.CellColor; }
		}

		/// <summary>
		/// Places the image of the cell: a margin of 10 around it, with 60 left below for the texts.
		/// A subclass adds its own views to the layout.
		/// </summary>
		protected virtual void BindHolder (LayoutTemplate layout)
		{
			ImageView.Frame = new CoreGraphics.CGRect (10, 10, (nfloat)Math.Max (0, (double)widgetSize.Width - 20), (nfloat)Math.Max (0, (double)widgetSize.Height - 70));
		}

		/// <summary>
		/// Where the texts below the image start and the room they have.
		/// </summary>
		protected void TextLayout (out CoreGraphics.CGPoint point, out CoreGraphics.CGSize size)
		{
			point = new CoreGraphics.CGPoint (10, ImageView.Frame.Bottom + 5);
			size = new CoreGraphics.CGSize ((nfloat)Math.Max (0, (double)Frame.Width - 20), 20);
		}

		/// <summary>
		/// A cell that makes its views itself (its BindHolder): a date over a text beside the image.
		/// </summary>
		protected DWDoubleListItemWithImage () : base (UITableViewCellStyle.Default, (string)null)
		{
			DateLabel = new DWLabel { Font = DWStyle.WLightFont, TextColor = UIColor.Gray };
			TextView = new UITextView { Font = DWStyle.LightWTFont };
			Image = new DWImageView ();
			ContentView.AddSubviews (Image, DateLabel, TextView);
			BindHolder (null);
		}

		/// <summary>
		/// The line under the cell.
		/// </summary>
		protected UIView Seperator;

		protected UILabel DateLabel;

		protected UITextView TextView;

		protected void ForEachSubview<T> (Action<T> action) where T : UIView
		{
			ViewPlacementExtensions.ForEachSubview (this, action);
		}

		/// <summary>
		/// Gives the cell the size and lays its views out at once.
		/// </summary>
		protected void PerformLayout (CoreGraphics.CGSize size)
		{
			Frame = new CoreGraphics.CGRect (Frame.Location, size);
			LayoutSubviews ();
		}
	}
}
