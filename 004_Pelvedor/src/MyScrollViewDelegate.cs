/*
 * Scroll view delegate that LazyPageingScrollView.Initialize installs, with that view's SwitchPage
 * as the page-switch callback. Page counters and callbacks are set through write-only properties.
 * The public draggingStarted action runs when a drag begins, and the scrolling flag is set
 * whenever the scroll view reporting is exactly a LazyPageingScrollView.
 */
using System;
using UIKit;
using CoreGraphics;
using ObjCRuntime;
using Foundation;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	class MyScrollViewDelegate : UIScrollViewDelegate
	{
		#region Field

		int currentPage;
		int centerPage;
		int lastPhysicalPage;

		HorizontalScrollPageSwitch onSwitch;
		public bool scrolling;

		HorizontalScrollPageScroll onHorizontalScroll;
		UIScrollViewGetZoomView viewForZoomingInScrollView;
		public Action draggingStarted;

		#endregion

		#region Property

		public int CurrentPage {[MethodImpl (MethodImplOptions.NoInlining)] set {this.currentPage = value;}}
		public int CenterPage { [MethodImpl (MethodImplOptions.NoInlining)] set {this.centerPage = value;}}
		public HorizontalScrollPageScroll OnHorizontalScroll {[MethodImpl (MethodImplOptions.NoInlining)] set {this.onHorizontalScroll = value;}}
		public UIScrollViewGetZoomView ViewForZoomingInScrollViewDelegate { [MethodImpl (MethodImplOptions.NoInlining)] set { this.viewForZoomingInScrollView = value; } }

		#endregion

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void DraggingStarted (UIScrollView scrollView)
		{
			// draggingStarted is a public field that can be null, in which case nothing is called.
			if (draggingStarted != null)
				draggingStarted ();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public MyScrollViewDelegate (HorizontalScrollPageSwitch onSwitch, UIScrollView scrollView) : base ()
		{
			this.onSwitch = onSwitch;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void Scrolled (UIScrollView scrollView)
		{
			// GetType compares the exact type, so a subclass of LazyPageingScrollView does not set
			// the flag.
			if (scrollView.GetType () == typeof(LazyPageingScrollView))
				this.scrolling = true;		
		}

		public EventHandler OnDraggingEnded { [MethodImpl (MethodImplOptions.NoInlining)] set {} }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void DraggingEnded (UIScrollView scrollView, bool willDecelerate)
		{
		}
	}
}
