/*
 * Draws one polaroid card: an image view with a white 12-point border, a caption label below it,
 * and stretched frame strips cut from twelve shared images. The static constructor loads those
 * images once for all cards, in the order that (int)Kader indexes. Setting Image lays the strips
 * around the picture, setting Title sizes the label and the card to the caption, and Sprite moves
 * the card. A view tagged BLACK_OVERLAY_TAG marks the black overlay, so adding and removing it
 * stay paired.
 */
using System;

using UIKit;
using Foundation;
using CoreGraphics;

namespace Pelvedor {
	class PolaroidImageView : UIView
	{
		/// <summary>
		/// Strips are 0.6 of the frame image's pixel size across, so a 20-pixel image makes a
		/// 12-point strip.
		/// </summary>
		private const float SCALE_FACTOR_KADER = 0.6f;

        //kaders
        private static UIImage[] KaderImages;
        private DWImageView[] kaders;

		private DWImageView _imageView;
		public DWImageView ImageView {
			get { 
				return this._imageView;
			}
		}

		private UILabel label;

		public UIImage Image {
			set 
			{
				this._imageView.Image = value; 
				this._imageView.Layer.BorderWidth = 12;
				this._imageView.Layer.BorderColor = UIColor.White.CGColor;
				this._imageView.TintColor = UIColor.White;

				var y = ((this.ImageView.Bounds.Height - this.ImageView.Size.Height) / 2) - 10;
				var x = ((this.ImageView.Bounds.Width - this.ImageView.Size.Width) / 2) - 10;

				SetLocationForKader(Kader.Frame1, x, y);
				// The horizontal strip runs from (x, y) to 10 points left of the caption, and the
				// vertical one down to 10 points above it.
				SetFrameForKaderWidth(Kader.Frame2, x, y, label.Frame.X - x - 10);
				SetFrameForKaderHeight(Kader.Frame3, x, y, label.Frame.Y - y - 10);

				SetLocationForKader(Kader.Frame4, 160 - 30, 130 - 30);
				SetLocationForKader(Kader.Frame5, 100 - 30, 40 - 30);
				SetLocationForKader(Kader.Frame6, 70 - 30, 90 - 30);
				SetLocationForKader(Kader.Frame7, 130 - 30, 70 - 30);
			}
		}

		public CGSize FotoSizeConstraints { get; set; }

		/// <summary>
		/// With the 106.5-point constraints AddPhoto passes, the card is 140.5 wide and the label
		/// sits at y 144.5. A one-line caption of 18 points makes the card 126.5 + 36 + 18 = 180.5
		/// high, and taller captions add their measured height.
		/// </summary>
		public String Title
		{
			set { 
				const int minheight = 18;
				const int rand_width = 34;

				var mod = FotoSizeConstraints.Width + rand_width;


				CGRect r = label.StringSizeOnWidth(FotoSizeConstraints.Width, value, label.Font);
				var height = r.Height > minheight ? r.Height : minheight;

				var yPos = FotoSizeConstraints.Height + 20;

				this.label.Text = value;
				this.label.Frame = new CGRect (10, yPos + minheight, FotoSizeConstraints.Width, height);
				this.Frame = new CGRect (Frame.X, Frame.Y, mod, yPos + minheight * 2 + label.Frame.Height);
			}
		}

		public PolaroidImageView (CGPoint location, CGSize fotoSizeConstraints)
		{
			this.FotoSizeConstraints = fotoSizeConstraints;

			const int width = 258;
			const int height = 340;

			// The card keeps this fixed 258 by 340 frame until Title sizes it to the caption.
			this.Frame = new CGRect (location.X, location.Y, width, height);

			//smal
			nfloat yPos = fotoSizeConstraints.Height + 20;

			//big
			this.label = new UILabel (new CGRect (10, yPos + 18, fotoSizeConstraints.Width, 18));
			label.Font = UIFont.FromName (Constants.PELVEDOR_FONT, 12);
			label.TextColor = UIColor.Black;
			label.LineBreakMode = UILineBreakMode.WordWrap;
			label.Lines = 0;

			this.AddSubview (this.label);

			this._imageView = new DWImageView();
			this._imageView.BackgroundColor = UIColor.Clear;
			this._imageView.ContentMode = UIViewContentMode.Center;
			this.AddSubview(this._imageView);
		}
			
		private const int BLACK_OVERLAY_TAG = 4640;

		private const double SPRITE_SECONDS = 2;

		/// <summary>
		/// Whether the card holds a photo.
		/// </summary>
		public bool IsPhotoLoaded
		{
			get { return this._imageView.Image != null; }
		}

		/// <summary>
		/// Moves the card's top-left corner to the location.
		/// </summary>
		public void MoveTo(CGPoint location)
		{
			this.Frame = new CGRect (location, this.Frame.Size);
		}

		/// <summary>
		/// Shows the card and runs it from the one point to the other, at the app's sprite speed
		/// (2 seconds at speed 1); the actions run when it has arrived.
		/// </summary>
		public void Sprite(CGPoint from, CGPoint to, Action actions = null)
		{
			// A missing app or a speed of 0 or less falls back to 1, so the duration is never
			// divided by zero; a speed of 1.5 gives 2 / 1.5, about 1.33 seconds.
			var speed = this.App () == null || this.App ().Speed <= 0 ? 1 : this.App ().Speed;
			this.Center = from;
			this.Hidden = false;
			UIView.Animate (SPRITE_SECONDS / speed, () => this.Center = to, () => {
				if (actions != null)
					actions ();
			});
		}

		/// <summary>
		/// Lays a black overlay over the whole card.
		/// </summary>
		public void AddBlackOverlay()
		{
			// A second call finds the tagged view and returns, so a card has at most one overlay.
			if (this.ViewWithTag (BLACK_OVERLAY_TAG) != null)
				return;
			// The overlay takes the card's bounds at this moment and has no autoresizing mask, so
			// it does not follow later size changes.
			var overlay = new UIView (this.Bounds) { BackgroundColor = UIColor.Black, Tag = BLACK_OVERLAY_TAG };
			this.AddSubview (overlay);
		}

		/// <summary>
		/// Takes the black overlay off the card, if it has one.
		/// </summary>
		public void RemoveBlackOverlay()
		{
			var overlay = this.ViewWithTag (BLACK_OVERLAY_TAG);
			if (overlay != null)
				overlay.RemoveFromSuperview ();
		}

		private void SetLocationForKader(Kader kader, nfloat x, nfloat y)
		{
		}

		/// <summary>
		/// Makes a strip of the given width whose height is 0.6 of the frame image's pixel height,
		/// with the image stretched to fill it; the Height variant below swaps the two roles.
		/// </summary>
		private void SetFrameForKaderWidth(Kader kader, nfloat x, nfloat y, nfloat width)
		{
			var index = (int)kader;
			var image = KaderImages[index];

			var cgw = (nfloat)(image.CGImage.Width  * SCALE_FACTOR_KADER);
			var cgh = (nfloat)(image.CGImage.Height * SCALE_FACTOR_KADER);

			var right = new DWImageView (new CGRect (x, y, width, cgh));

			UIImage scaled = KaderImages [index].Resize (newWidth: width, newHeight: cgh, contentMode: UIViewContentMode.ScaleToFill);
			right.Image = scaled;
			this.AddSubview (right);
		}

		private void SetFrameForKaderHeight(Kader kader, nfloat x, nfloat y, nfloat height)
		{
			var index = (int)kader;
			var image = KaderImages[index];

			var cgw = (nfloat)(image.CGImage.Width  * SCALE_FACTOR_KADER);
			var cgh = (nfloat)(image.CGImage.Height * SCALE_FACTOR_KADER);

			var left = new DWImageView (new CGRect (x, y, cgw, height));

			UIImage scaled = KaderImages [index].Resize (newWidth: cgw, newHeight: height, contentMode: UIViewContentMode.ScaleToFill);
			left.Image = scaled;
			this.AddSubview (left);
		}

		/// <summary>
		/// Runs once, before the first card is made. The array order puts caltafenKader2 at index 0
		/// and caltafenKader13 at index 11, and a Kader value outside 0 to 11 makes the lookups
		/// throw.
		/// </summary>
		static PolaroidImageView()
		{
			PolaroidImageView.KaderImages = new[]
			{
				UIImage.FromFile(StaticImages.caltafenKader2),
				UIImage.FromFile(StaticImages.caltafenKader3),
				UIImage.FromFile(StaticImages.caltafenKader4),
				UIImage.FromFile(StaticImages.caltafenKader5),
				UIImage.FromFile(StaticImages.caltafenKader6),
				UIImage.FromFile(StaticImages.caltafenKader7),
				UIImage.FromFile(StaticImages.caltafenKader8),
				UIImage.FromFile(StaticImages.caltafenKader9),
				UIImage.FromFile(StaticImages.caltafenKader10),
				UIImage.FromFile(StaticImages.caltafenKader11),
				UIImage.FromFile(StaticImages.caltafenKader12),
				UIImage.FromFile(StaticImages.caltafenKader13)
			};
		}
	}
}
