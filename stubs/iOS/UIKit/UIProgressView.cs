// Stand-in of the iOS SDK: a progress bar keeps its style, tint and progress (held between 0 and 1).
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIProgressView : UIView
	{
		float progress;

		public UIProgressView () : this (UIProgressViewStyle.Default) { }
		public UIProgressView (CGRect frame) : base (frame) { }
		public UIProgressView (UIProgressViewStyle style) : base (new CGRect (0, 0, 0, style == UIProgressViewStyle.Bar ? 2.5 : 2))
		{
			Style = style;
		}
		public UIProgressView (NSCoder coder) : base (coder) { }
		protected internal UIProgressView (IntPtr handle) : base (handle) { }

		public virtual UIProgressViewStyle Style { get; set; }
		public virtual UIColor ProgressTintColor { get; set; }

		/// <summary>Values outside 0..1 are pinned to the nearest end; NaN counts as 0.</summary>
		public virtual float Progress {
			get => progress;
			set => progress = float.IsNaN (value) ? 0 : Math.Max (0, Math.Min (1, value));
		}

		public virtual void SetProgress (float progress, bool animated)
		{
			Progress = progress;
		}
	}
}
