// Stand-in of the iOS SDK: an image view keeps its image (and highlighted image); nothing is drawn.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIImageView : UIView
	{
		public UIImageView () { UserInteractionEnabled = false; }
		public UIImageView (CGRect frame) : base (frame) { UserInteractionEnabled = false; }
		public UIImageView (NSCoder coder) : base (coder) { UserInteractionEnabled = false; }
		protected UIImageView (NSObjectFlag t) : base (t) { UserInteractionEnabled = false; }
		protected internal UIImageView (IntPtr handle) : base (handle) { UserInteractionEnabled = false; }

		/// <summary>The view takes the image's size, as on iOS.</summary>
		public UIImageView (UIImage image) : this ()
		{
			Image = image;
			if (image != null)
				Frame = new CGRect (0, 0, image.Size.Width, image.Size.Height);
		}

		public UIImageView (UIImage image, UIImage highlightedImage) : this (image)
		{
			HighlightedImage = highlightedImage;
		}

		public virtual UIImage Image { get; set; }
		public virtual UIImage HighlightedImage { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual UIImage [] AnimationImages { get; set; }
		public virtual UIImage [] HighlightedAnimationImages { get; set; }
		public virtual double AnimationDuration { get; set; }
		public virtual nint AnimationRepeatCount { get; set; }
		public virtual bool IsAnimating { get; private set; }

		public virtual void StartAnimating () => IsAnimating = AnimationImages != null && AnimationImages.Length > 0;
		public virtual void StopAnimating () => IsAnimating = false;

		public override CGSize SizeThatFits (CGSize size) => Image?.Size ?? CGSize.Empty;
		public override CGSize IntrinsicContentSize => Image?.Size ?? new CGSize (-1, -1);
	}
}
