using System;
using System.Linq;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Places views on a screen's view: above its content along the top, or stacked top to bottom.
	/// </summary>
	internal class ViewLayout
	{
		/// <summary>
		/// The height of a row of views laid above the content.
		/// </summary>
		const float RowHeight = 44;

		readonly UIView host;

		internal ViewLayout (UIView host)
		{
			this.host = host;
		}

		/// <summary>
		/// Puts the view over the others at the frame.
		/// </summary>
		internal void Above (UIView view, CGRect frame)
		{
			view.Frame = frame;
			host.AddSubview (view);
		}

		/// <summary>
		/// Puts the views over the others in one row along the top, side by side within the insets.
		/// </summary>
		internal void Above (UIView[] views, UIEdgeInsets insets)
		{
			if (views.Length == 0)
				return;
			var width = (host.Bounds.Width - insets.Left - insets.Right) / views.Length;
			for (int i = 0; i < views.Length; i++)
				Above (views [i], new CGRect (insets.Left + i * width, insets.Top, width, RowHeight));
		}

		/// <summary>
		/// Stacks the views top to bottom in the rectangle less the padding, each with an equal
		/// share of its height less the margin around it.
		/// </summary>
		internal void VerticalOrder (CGRect rect, UIView[] views, DWPadding margin, DWPadding padding)
		{
			if (views.Length == 0)
				return;
			var x = rect.X + padding.Left;
			var width = rect.Width - padding.Left - padding.Right;
			var share = (rect.Height - padding.Top - padding.Bottom) / views.Length;
			for (int i = 0; i < views.Length; i++) {
				var top = rect.Y + padding.Top + i * share;
				views [i].Frame = new CGRect (x + margin.Left, top + margin.Top, width - margin.Left - margin.Right, share - margin.Top - margin.Bottom);
				if (views [i].Superview != host)
					host.AddSubview (views [i]);
			}
		}
	}
}
