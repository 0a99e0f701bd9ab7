/*
 * A table cell that lays out its text and detail labels by hand. Either the text label is sized to
 * its content with the detail following it, or both labels sit in fixed columns beside an optional
 * image. The image is added through the Image setter and is hidden and narrowed unless room is
 * reserved for it. Theming gives the cell and its content view the window background colour.
 */
using System;
using Foundation;
using UIKit;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	internal class DWTableViewCell : UITableViewCell, IApplyTheme
	{
		DWImageView imageView;
		bool reserveRoomForImage;

		internal DWImageView Image
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Without reserved room, the image is hidden and set to 1 point wide before it is
				// added to the content view.
				value.Hidden = !reserveRoomForImage;
				if (!reserveRoomForImage)
					value.SetWidth(1);
				ContentView.AddSubview(imageView = value);
			}
		}

		internal bool ReserveRoomForImage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				reserveRoomForImage = value;
				if (imageView != null)
					imageView.Hidden = !value;
			}
		}

		internal bool AutoSizingTextLabel;

		protected virtual float Padding
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 30.0f; }
		}

		protected virtual float ImageSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 84; }
		}

		protected virtual float RightMargin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return 30.0f; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWTableViewCell(UITableViewCellStyle cellStyle, string reuseidentifier) : base(cellStyle, reuseidentifier)
		{

			this.ContentView.Frame = new CoreGraphics.CGRect(0, 0, this.ContentView.Frame.Width,
                ContentView.Frame.Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWTableViewCell(UITableViewCellStyle cellStyle, NSString reuseidentifier) : this(cellStyle, (string)reuseidentifier)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DWTableViewCell(IntPtr ptr) : base(ptr)
		{
			this.ContentView.Frame = new CoreGraphics.CGRect(0, 0, this.ContentView.Frame.Width,
                ContentView.Frame.Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void LayoutSubviews()
		{
			//base(); NOT ALLOWED, CRASHES!!

			if (this.AutoSizingTextLabel)
			{
				// The text label starts at Padding with its fitted width and the full height; the
				// detail label starts 20 points after it.
				this.TextLabel.Frame = new CoreGraphics.CGRect(Padding, 0, (float)this.TextLabel.SizeThatFits(ContentView.Bounds.Size).Width, ContentView.Bounds.Height);

				this.DetailTextLabel.Frame = new CoreGraphics.CGRect((float)this.TextLabel.Frame.GetMaxX() + 20, 0, ContentView.Bounds.Width, ContentView.Bounds.Height);
			}
			else
			{
				var leftOffset = 5;
				// This path uses imageView directly, so Image must have been set. For content 375
				// wide, the text starts at x=30+89=119 with width 375−30−30−89=226; without an
				// image it starts at x=35 with width 310.
				if (reserveRoomForImage)
				{
					imageView.Frame = new CoreGraphics.CGRect(Padding, 0, ImageSize, ContentView.Bounds.Height);
					leftOffset = 5 + (int)ImageSize;
				}
				this.TextLabel.Frame = new CoreGraphics.CGRect(Padding + leftOffset, 0, ContentView.Bounds.Width - Padding - RightMargin - leftOffset, ContentView.Bounds.Height);
				this.DetailTextLabel.Frame = new CoreGraphics.CGRect(Padding + leftOffset, this.TextLabel.Frame.GetMaxY(), ContentView.Bounds.Width - Padding - RightMargin - leftOffset, 40);
			}
		}

		/// <summary>
		/// Writes to the image view added through Image, so that setter must have run first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void BindCMSImageToCell(CMSListContent item)
		{
			//-- Note: There is no reason why the cell should cache as cells have no history
			// because they are recycled.
			imageView.ImageUrl = item.ImageId;
		}

		//handle changes to the theme
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyTheme()
		{
			#region select theming
			Accessory = UITableViewCellAccessory.None;

			this.ApplyNormalTheme();
			#endregion
		}

		/// <summary>
		/// Gives the cell and its content the theme's window background.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ApplyNormalTheme()
		{
			BackgroundColor = AppColors.Current.WindowBackgroundColor.ToNative();
			ContentView.BackgroundColor = BackgroundColor;
		}

		/// <summary>
		/// Reapplies the normal background whatever selection value is passed in.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void HandleSelectionChanged(object s, bool x)
		{
			this.ApplyNormalTheme();
		}
	}
}
