using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	internal static class UILabelExtensions
	{
		/// <summary>
		/// The width the label's text takes on one line in its font.
		/// </summary>
		internal static nfloat WidthThatFits(this UILabel label)
		{
			return label.StringSize(label.Text ?? string.Empty, label.Font ?? UIFont.SystemFontOfSize(UIFont.SystemFontSize)).Width;
		}

		/// <summary>
		/// The label wraps its text over as many lines as fit in maxHeight.
		/// </summary>
		internal static void EnableResizeToFitMaxHeight(this UILabel label, nfloat maxHeight)
		{
			var lineHeight = label.Font != null ? label.Font.LineHeight : UIFont.SystemFontOfSize(UIFont.SystemFontSize).LineHeight;
			label.Lines = Math.Max(1, (int)(maxHeight / lineHeight));
			label.LineBreakMode = UILineBreakMode.WordWrap;
		}

		/// <summary>
		/// Fits the label's text to the width in at most maxLines lines: sets Lines to the lines the
		/// text takes and gives the size it needs.
		/// </summary>
		internal static CGSize SetLinesForWidth(this UILabel label, nfloat width, int maxLines)
		{
			var lineHeight = label.Font != null ? label.Font.LineHeight : UIFont.SystemFontOfSize(UIFont.SystemFontSize).LineHeight;
			label.Lines = maxLines;
			var size = label.SizeThatFits(new CGSize(width, lineHeight * maxLines));
			var lines = (int)Math.Max(1, Math.Min(maxLines, Math.Ceiling((double)(size.Height / lineHeight))));
			label.Lines = lines;
			return new CGSize((nfloat)Math.Min((double)size.Width, (double)width), (nfloat)Math.Min((double)size.Height, (double)(lineHeight * lines)));
		}

		/// <summary>
		/// Sets the label's height to the height its text takes at the width.
		/// </summary>
		internal static void AdjustHeightToFit(this UILabel label, nfloat width)
		{
			var size = label.SizeThatFits(new CGSize(width, nfloat.MaxValue));
			label.Frame = new CGRect(label.Frame.X, label.Frame.Y, label.Frame.Width, size.Height);
		}
	
		/// <summary>
		/// Slides the label in from below its place in the status bar, then calls done.
		/// </summary>
		internal static void AnimateStatusBarIn(this UILabel label, Action done)
		{
			var frame = label.Frame;
			label.Frame = new CGRect(frame.X, frame.Y + frame.Height, frame.Width, frame.Height);
			label.Alpha = 0;
			UIView.Animate(0.3, () =>
			{
				label.Frame = frame;
				label.Alpha = 1;
			}, done);
		}

		/// <summary>
		/// Slides the label up out of the status bar, then calls done.
		/// </summary>
		internal static void AnimateStatusBarOut(this UILabel label, Action done)
		{
			var frame = label.Frame;
			UIView.Animate(0.3, () =>
			{
				label.Frame = new CGRect(frame.X, frame.Y - frame.Height, frame.Width, frame.Height);
				label.Alpha = 0;
			}, done);
		}
}
}
