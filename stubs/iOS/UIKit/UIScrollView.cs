// Stand-in of the iOS SDK: a scroll view keeps its content size, offset, insets and zoom; the offset is the
// bounds' origin, as on iOS. Its delegate's methods and its events are called when these change.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public delegate UIView UIScrollViewGetZoomView (UIScrollView scrollView);
	public delegate bool UIScrollViewCondition (UIScrollView scrollView);

	public class UIScrollView : UIView
	{
		nfloat zoomScale = 1;
		UIPanGestureRecognizer panGestureRecognizer;

		public UIScrollView () { }
		public UIScrollView (CGRect frame) : base (frame) { }
		public UIScrollView (NSCoder coder) : base (coder) { }
		protected UIScrollView (NSObjectFlag t) : base (t) { }
		protected internal UIScrollView (IntPtr handle) : base (handle) { }

		public virtual CGSize ContentSize { get; set; }
		public virtual UIEdgeInsets ContentInset { get; set; }
		public virtual UIEdgeInsets ScrollIndicatorInsets { get; set; }
		public virtual bool ScrollEnabled { get; set; } = true;
		public virtual bool PagingEnabled { get; set; }
		public virtual bool Bounces { get; set; } = true;
		public virtual bool BouncesZoom { get; set; } = true;
		public virtual bool AlwaysBounceVertical { get; set; }
		public virtual bool AlwaysBounceHorizontal { get; set; }
		public virtual bool ShowsHorizontalScrollIndicator { get; set; } = true;
		public virtual bool ShowsVerticalScrollIndicator { get; set; } = true;
		public virtual bool DirectionalLockEnabled { get; set; }
		public virtual bool ScrollsToTop { get; set; } = true;
		public virtual bool DelaysContentTouches { get; set; } = true;
		public virtual bool CanCancelContentTouches { get; set; } = true;
		public virtual nfloat DecelerationRate { get; set; } = 0.998f;
		public static nfloat DecelerationRateNormal => 0.998f;
		public virtual UIScrollViewIndicatorStyle IndicatorStyle { get; set; }
		public virtual UIScrollViewKeyboardDismissMode KeyboardDismissMode { get; set; }
		public virtual bool Dragging => false;
		public virtual bool Tracking => false;
		public virtual bool Decelerating => false;
		public virtual bool Zooming => false;
		public virtual bool ZoomBouncing => false;
		public virtual nfloat MinimumZoomScale { get; set; } = 1;
		public virtual nfloat MaximumZoomScale { get; set; } = 1;
		public virtual UIScrollViewDelegate Delegate { get; set; }
		public virtual NSObject WeakDelegate { get => Delegate; set => Delegate = value as UIScrollViewDelegate; }

		/// <summary>The scroll view's own pan recognizer; no finger ever touches it here.</summary>
		public virtual UIPanGestureRecognizer PanGestureRecognizer => panGestureRecognizer ?? (panGestureRecognizer = new UIPanGestureRecognizer { View = this });

		public UIScrollViewGetZoomView ViewForZoomingInScrollView { get; set; }
		public UIScrollViewCondition ShouldScrollToTop { get; set; }

		public event EventHandler Scrolled;
		public event EventHandler DraggingStarted;
		public event EventHandler<DraggingEventArgs> DraggingEnded;
		public event EventHandler DecelerationStarted;
		public event EventHandler DecelerationEnded;
		public event EventHandler ScrollAnimationEnded;
		public event EventHandler ScrolledToTop;
		public event EventHandler DidZoom;
		public event EventHandler<UIScrollViewZoomingEventArgs> ZoomingStarted;
		public event EventHandler<ZoomingEndedEventArgs> ZoomingEnded;

		public virtual CGPoint ContentOffset {
			get => Bounds.Location;
			set {
				if (value == Bounds.Location)
					return;
				Bounds = new CGRect (value, Bounds.Size);
				Delegate?.Scrolled (this);
				Scrolled?.Invoke (this, EventArgs.Empty);
			}
		}

		public virtual void SetContentOffset (CGPoint contentOffset, bool animated)
		{
			ContentOffset = contentOffset;
			if (animated)
				NSRunLoop.Main.Enqueue (() => {
					Delegate?.ScrollAnimationEnded (this);
					ScrollAnimationEnded?.Invoke (this, EventArgs.Empty);
				});
		}

		/// <summary>Scrolls just enough to show the rectangle (in content coordinates).</summary>
		public virtual void ScrollRectToVisible (CGRect rect, bool animated)
		{
			var o = ContentOffset;
			var b = Bounds;
			nfloat x = o.X, y = o.Y;
			if (rect.Right > x + b.Width)
				x = rect.Right - b.Width;
			if (rect.X < x)
				x = rect.X;
			if (rect.Bottom > y + b.Height)
				y = rect.Bottom - b.Height;
			if (rect.Y < y)
				y = rect.Y;
			SetContentOffset (new CGPoint (x, y), animated);
		}

		UIView ZoomView => Delegate?.ViewForZoomingInScrollView (this) ?? ViewForZoomingInScrollView?.Invoke (this);

		public virtual nfloat ZoomScale {
			get => zoomScale;
			set => SetZoomScale (value, false);
		}

		/// <summary>Clamps the scale to the minimum and maximum; with a zoom view, scales it and the content size.</summary>
		public virtual void SetZoomScale (nfloat scale, bool animated)
		{
			var view = ZoomView;
			scale = NMath.Max (MinimumZoomScale, NMath.Min (MaximumZoomScale, scale));
			if (view == null || scale == zoomScale)
				return;
			Delegate?.ZoomingStarted (this, view);
			ZoomingStarted?.Invoke (this, new UIScrollViewZoomingEventArgs (view));
			var ratio = scale / zoomScale;
			zoomScale = scale;
			view.Transform = CGAffineTransform.MakeScale (scale, scale);
			ContentSize = new CGSize (ContentSize.Width * ratio, ContentSize.Height * ratio);
			Delegate?.DidZoom (this);
			DidZoom?.Invoke (this, EventArgs.Empty);
			Delegate?.ZoomingEnded (this, view, scale);
			ZoomingEnded?.Invoke (this, new ZoomingEndedEventArgs (view, scale));
		}

		public virtual void ZoomToRect (CGRect rect, bool animated)
		{
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			var scale = NMath.Min (Bounds.Width / rect.Width, Bounds.Height / rect.Height) * zoomScale;
			SetZoomScale (scale, animated);
			ContentOffset = new CGPoint (rect.X * zoomScale, rect.Y * zoomScale);
		}

		public virtual void FlashScrollIndicators () { }
	}

	public class UIScrollViewDelegate : NSObject
	{
		public UIScrollViewDelegate () { }
		protected UIScrollViewDelegate (NSObjectFlag t) : base (t) { }
		protected internal UIScrollViewDelegate (IntPtr handle) : base (handle) { }

		public virtual void Scrolled (UIScrollView scrollView) { }
		public virtual void DraggingStarted (UIScrollView scrollView) { }
		public virtual void DraggingEnded (UIScrollView scrollView, bool willDecelerate) { }
		public virtual void WillEndDragging (UIScrollView scrollView, CGPoint velocity, ref CGPoint targetContentOffset) { }
		public virtual void DecelerationStarted (UIScrollView scrollView) { }
		public virtual void DecelerationEnded (UIScrollView scrollView) { }
		public virtual void ScrollAnimationEnded (UIScrollView scrollView) { }
		public virtual UIView ViewForZoomingInScrollView (UIScrollView scrollView) => null;
		public virtual bool ShouldScrollToTop (UIScrollView scrollView) => true;
		public virtual void ScrolledToTop (UIScrollView scrollView) { }
		public virtual void ZoomingStarted (UIScrollView scrollView, UIView view) { }
		public virtual void ZoomingEnded (UIScrollView scrollView, UIView withView, nfloat atScale) { }
		public virtual void DidZoom (UIScrollView scrollView) { }
	}

	public class DraggingEventArgs : EventArgs
	{
		public DraggingEventArgs (bool decelerate) { Decelerate = decelerate; }
		public bool Decelerate { get; set; }
	}

	public class ZoomingEndedEventArgs : EventArgs
	{
		public ZoomingEndedEventArgs (UIView withView, nfloat atScale) { WithView = withView; AtScale = atScale; }
		public UIView WithView { get; set; }
		public nfloat AtScale { get; set; }
	}

	public class UIScrollViewZoomingEventArgs : EventArgs
	{
		public UIScrollViewZoomingEventArgs (UIView view) { View = view; }
		public UIView View { get; set; }
	}
}
