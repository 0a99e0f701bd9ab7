// Stand-in of the iOS SDK: a label keeps its text and look; its size is measured from the text.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UILabel : UIView
	{
		public UILabel () { Init (); }
		public UILabel (CGRect frame) : base (frame) { Init (); }
		public UILabel (NSCoder coder) : base (coder) { Init (); }
		protected UILabel (NSObjectFlag t) : base (t) { Init (); }
		protected internal UILabel (IntPtr handle) : base (handle) { Init (); }

		void Init ()
		{
			UserInteractionEnabled = false;
			Opaque = false;
		}

		public virtual string Text { get { return text; } set { text = value; } }
		string text;

		/// <summary>Setting it sets Text to its string, as on iOS.</summary>
		public virtual NSAttributedString AttributedText {
			get => attributedText ?? (Text == null ? null : new NSAttributedString (Text));
			set {
				attributedText = value;
				// The label's own text, not a subclass's setter (which may set AttributedText).
				text = value?.Value;
			}
		}
		NSAttributedString attributedText;
		public virtual UIFont Font { get; set; } = UIFont.SystemFontOfSize (17);
		public virtual UIColor TextColor { get; set; } = UIColor.Black;
		public virtual UIColor HighlightedTextColor { get; set; }
		public virtual UIColor ShadowColor { get; set; }
		public virtual CGSize ShadowOffset { get; set; } = new CGSize (0, -1);
		public virtual UITextAlignment TextAlignment { get; set; } = UITextAlignment.Natural;
		public virtual UILineBreakMode LineBreakMode { get; set; } = UILineBreakMode.TailTruncation;
		public virtual nint Lines { get; set; } = 1;
		public virtual bool Enabled { get; set; } = true;
		public virtual bool Highlighted { get; set; }
		public virtual bool AdjustsFontSizeToFitWidth { get; set; }
		public virtual nfloat MinimumFontSize { get; set; }
		public virtual nfloat MinimumScaleFactor { get; set; }
		public virtual UIBaselineAdjustment BaselineAdjustment { get; set; }
		public virtual nfloat PreferredMaxLayoutWidth { get; set; }

		public virtual CGRect TextRectForBounds (CGRect bounds, nint numberOfLines)
		{
			var size = UIStringMetrics.Measure (Text, Font, bounds.Size, numberOfLines == 1 ? UILineBreakMode.Clip : UILineBreakMode.WordWrap, (int) numberOfLines);
			return new CGRect (bounds.X, bounds.Y, size.Width, size.Height);
		}

		public virtual void DrawText (CGRect rect) { }

		public override void Draw (CGRect rect)
		{
			DrawText (rect);
			base.Draw (rect);
		}

		public override CGSize SizeThatFits (CGSize size) =>
			UIStringMetrics.Measure (Text, Font, new CGSize (Lines == 1 ? 0 : size.Width, 0), Lines == 1 ? UILineBreakMode.Clip : UILineBreakMode.WordWrap, (int) Lines);

		public override CGSize IntrinsicContentSize => SizeThatFits (new CGSize (PreferredMaxLayoutWidth, 0));

		/// <summary>The lines the text may take (numberOfLines); the same value as Lines.</summary>
		public nint NumberOfLines { get => Lines; set => Lines = value; }
	}
}
