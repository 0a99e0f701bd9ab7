// Stand-in of the iOS SDK: a button keeps its titles, colours and images per control state; a state without
// its own value shows the Normal one, as on iOS.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIButton : UIControl
	{
		readonly Dictionary<UIControlState, string> titles = new Dictionary<UIControlState, string> ();
		readonly Dictionary<UIControlState, UIColor> titleColors = new Dictionary<UIControlState, UIColor> ();
		readonly Dictionary<UIControlState, UIColor> shadowColors = new Dictionary<UIControlState, UIColor> ();
		readonly Dictionary<UIControlState, UIImage> images = new Dictionary<UIControlState, UIImage> ();
		readonly Dictionary<UIControlState, UIImage> backgrounds = new Dictionary<UIControlState, UIImage> ();
		UILabel titleLabel;
		UIImageView imageView;

		public UIButton () { }
		public UIButton (CGRect frame) : base (frame) { }
		public UIButton (UIButtonType type) { ButtonType = type; }
		public UIButton (NSCoder coder) : base (coder) { }
		protected UIButton (NSObjectFlag t) : base (t) { }
		protected internal UIButton (IntPtr handle) : base (handle) { }

		public static UIButton FromType (UIButtonType type) => new UIButton (type);

		public virtual UIButtonType ButtonType { get; private set; }

		static T For<T> (Dictionary<UIControlState, T> map, UIControlState state) where T : class =>
			map.TryGetValue (state, out var v) ? v : map.TryGetValue (UIControlState.Normal, out var n) ? n : null;

		public virtual void SetTitle (string title, UIControlState forState)
		{
			titles [forState] = title;
			if (titleLabel != null)
				titleLabel.Text = CurrentTitle;
		}

		public virtual string Title (UIControlState state) => For (titles, state);
		public virtual string CurrentTitle => For (titles, State);

		public virtual void SetTitleColor (UIColor color, UIControlState forState) => titleColors [forState] = color;
		public virtual UIColor TitleColor (UIControlState state) => For (titleColors, state) ?? (ButtonType == UIButtonType.Custom ? UIColor.White : UIColor.FromRGB (0, 122, 255));
		public virtual UIColor CurrentTitleColor => TitleColor (State);

		public virtual void SetTitleShadowColor (UIColor color, UIControlState forState) => shadowColors [forState] = color;
		public virtual UIColor TitleShadowColor (UIControlState state) => For (shadowColors, state);

		public virtual void SetImage (UIImage image, UIControlState forState)
		{
			images [forState] = image;
			if (imageView != null)
				imageView.Image = CurrentImage;
		}

		public virtual UIImage ImageForState (UIControlState state) => For (images, state);
		public virtual UIImage CurrentImage => For (images, State);

		public virtual void SetBackgroundImage (UIImage image, UIControlState forState) => backgrounds [forState] = image;
		public virtual UIImage BackgroundImageForState (UIControlState state) => For (backgrounds, state);
		public virtual UIImage CurrentBackgroundImage => For (backgrounds, State);

		/// <summary>Shows the current title (made on first use, as on iOS).</summary>
		public virtual UILabel TitleLabel => titleLabel ?? (titleLabel = new UILabel { Text = CurrentTitle });
		public virtual UIImageView ImageView => imageView ?? (imageView = new UIImageView (CurrentImage));

		public virtual UIFont Font { get => TitleLabel.Font; set => TitleLabel.Font = value; }
		public virtual UILineBreakMode LineBreakMode { get => TitleLabel.LineBreakMode; set => TitleLabel.LineBreakMode = value; }
		public virtual UIEdgeInsets ContentEdgeInsets { get; set; }
		public virtual UIEdgeInsets TitleEdgeInsets { get; set; }
		public virtual UIEdgeInsets ImageEdgeInsets { get; set; }
		public virtual bool AdjustsImageWhenHighlighted { get; set; } = true;
		public virtual bool AdjustsImageWhenDisabled { get; set; } = true;
		public virtual bool ShowsTouchWhenHighlighted { get; set; }
		public virtual bool ReversesTitleShadowWhenHighlighted { get; set; }

		public override bool Selected {
			get => base.Selected;
			set { base.Selected = value; Refresh (); }
		}

		public override bool Highlighted {
			get => base.Highlighted;
			set { base.Highlighted = value; Refresh (); }
		}

		public override bool Enabled {
			get => base.Enabled;
			set { base.Enabled = value; Refresh (); }
		}

		void Refresh ()
		{
			if (titleLabel != null)
				titleLabel.Text = CurrentTitle;
			if (imageView != null)
				imageView.Image = CurrentImage;
		}

		public override CGSize SizeThatFits (CGSize size)
		{
			var text = UIStringMetrics.Measure (CurrentTitle, titleLabel?.Font ?? UIFont.SystemFontOfSize (18), CGSize.Empty, UILineBreakMode.Clip);
			var image = CurrentImage?.Size ?? CGSize.Empty;
			var insets = ContentEdgeInsets;
			return new CGSize (text.Width + image.Width + insets.Left + insets.Right, NMath.Max (text.Height, image.Height) + insets.Top + insets.Bottom);
		}
	}
}
