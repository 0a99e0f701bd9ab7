using System;
using UIKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using System.Runtime.CompilerServices;
using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// Paging scroll view that asks a delegate for each page view and raises OnPageSwitch when the
	/// page changes.
	/// </summary>
	class LazyPageingScrollView : UIScrollView
	{
		#region Field

		UIView[] activeViews;
		protected ViewForScrollPageDelegate _getView;
		bool needsReload;
		HorizontalScrollPageSwitch onSwitch;

		#endregion 

		#region Property

		public UIView[] ActiveView { [MethodImpl (MethodImplOptions.NoInlining)] get { return activeViews; } }
		public ViewForScrollPageDelegate GetViewDelegate { [MethodImpl (MethodImplOptions.NoInlining)] set { this._getView = value; } }

		#endregion

		[MethodImpl (MethodImplOptions.NoInlining)]
		public LazyPageingScrollView (IntPtr ptr) : base (ptr)
		{
			// Every constructor runs the same setup, so views loaded from native code and views
			// created in code start out alike.
			LoadInitialData ();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void LoadInitialData ()
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public LazyPageingScrollView () : base ()
		{
			LoadInitialData ();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public LazyPageingScrollView (CGRect rect) : base (rect)
		{
			LoadInitialData ();
		}

		/// <summary>
		/// Null until Initialize runs, or whenever another delegate replaces it. The setters below
		/// then throw a NullReferenceException.
		/// </summary>
		protected MyScrollViewDelegate MyDelegate { [MethodImpl (MethodImplOptions.NoInlining)] get { return Delegate as MyScrollViewDelegate; }}
		public HorizontalScrollPageScroll OnHorizontalScroll { [MethodImpl (MethodImplOptions.NoInlining)] set { MyDelegate.OnHorizontalScroll = value; } }
		public EventHandler OnDraggingEnded { [MethodImpl (MethodImplOptions.NoInlining)] set { MyDelegate.OnDraggingEnded = value; } }

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void Initialize ()
		{
			Delegate = new MyScrollViewDelegate (SwitchPage, this);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void UpdateContentSize (bool w, bool h)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void UpdateAfterRotate ()
		{
		}

		/// <summary>
		/// Jumps to the page without animation.
		/// </summary>
		public int SelectedPage { [MethodImpl (MethodImplOptions.NoInlining)] set { this.SetPageHorizontal (value, false); } }

		/// <summary>
		/// Scrolls so that the page fills the view, one view width per page.
		/// </summary>
		public void SetPageHorizontal (int page, bool animated)
		{
			SetContentOffset (new CGPoint (page * Bounds.Width, 0), animated);
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SetViewForPosition (UIView view, int position)
		{	
		}

		/// <summary>
		/// Handlers are combined on the field kept here. The delegate gets its own copy in its
		/// constructor, so handlers added after Initialize do not reach it.
		/// </summary>
		public event HorizontalScrollPageSwitch OnPageSwitch
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			add
			{
				onSwitch += value;
			}

			[MethodImpl (MethodImplOptions.NoInlining)]
			remove
			{
				onSwitch -= value;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public void SwitchPage (int newPage, int oldPage, UIScrollView scrollView)
		{
		}

		/// <summary>
		/// The page shown: the horizontal offset in page widths.
		/// </summary>
		public int CurrentPage {
			get { return Bounds.Width > 0 ? (int)Math.Round ((double)(ContentOffset.X / Bounds.Width)) : 0; }
		}

		/// <summary>
		/// The number of pages: the content's width in page widths.
		/// </summary>
		public int TotalPages {
			get { return Bounds.Width > 0 ? (int)Math.Ceiling ((double)(ContentSize.Width / Bounds.Width)) : 0; }
		}

		/// <summary>
		/// Moves to the next page; false on the last one.
		/// </summary>
		public bool PageNextIfPossible ()
		{
			if (CurrentPage >= TotalPages - 1)
				return false;
			var old = CurrentPage;
			SetPageHorizontal (old + 1, true);
			onSwitch?.Invoke (CurrentPage, old, this);
			return true;
		}

		/// <summary>
		/// Moves to the page before; false on the first one.
		/// </summary>
		public bool PageBackIfPossible ()
		{
			if (CurrentPage <= 0)
				return false;
			var old = CurrentPage;
			SetPageHorizontal (old - 1, true);
			onSwitch?.Invoke (CurrentPage, old, this);
			return true;
		}

		/// <summary>
		/// Drops the pages' views; they are made again when shown.
		/// </summary>
		public void Clear ()
		{
			foreach (var view in Subviews)
				view.RemoveFromSuperview ();
			activeViews = null;
		}

		/// <summary>
		/// The image of the page shown has changed (or has none).
		/// </summary>
		public event ImageChangedEventHandler ImageChanged;

		/// <summary>
		/// The user started dragging the pages.
		/// </summary>
		public event EventHandler OnDrag;

		internal void RaiseImageChanged (bool hasImage)
		{
			ImageChanged?.Invoke (this, hasImage);
		}

		internal void RaiseDrag ()
		{
			OnDrag?.Invoke (this, EventArgs.Empty);
		}
	}
}
