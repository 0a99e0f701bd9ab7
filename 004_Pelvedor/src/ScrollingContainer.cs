/*
 * A lazily paging scroll view that shows one view per data item, building each view through the
 * factory given to its constructor. The data, the page-change callback and the auto-scroll flag
 * are set from outside. Initialize subscribes PageSwitch to the base class's OnPageSwitch event,
 * and StartTimer queues CreateTimer onto the main thread. Dispose calls CleanupTimer before the
 * base dispose runs.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// This is the container to show a list of cms-images, which scrolls left and right autmatically
    /// </summary>
    class ScrollingContainer<T> : LazyPageingScrollView
    {
        private PulseTimer timer;
        protected Func<T, UIView> getViewFunc;
        private UIPageControl pageControl;
        private Action<int, T> onPageChange;
        private IList<T> _data;
        public int AutoScrollTime;
        private bool oldAutoScroll;
        private bool autoScroll;
        public UIPageControl PageControl { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public Action<int, T> OnPageChange { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { onPageChange = value; } }
        public IList<T> Data { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { _data = value; } }
        public int ActiveIndex { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public ScrollingContainer(IntPtr ptr)
            : base( ptr )
        {
        }
        
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public ScrollingContainer(Func<T, UIView> getViewFunc) 
            : this( CGRect.Empty, getViewFunc )
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public ScrollingContainer(CGRect rect, Func<T, UIView> getViewFunc)
            : base( rect )
        {
            // The factory is only stored here and is not called during construction.
            this.getViewFunc = getViewFunc;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        protected virtual void PageSwitch(int newPage, int oldPage, UIScrollView scrollView)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]

        public void Initialize()
        {
            this.OnPageSwitch += this.PageSwitch;
        }

		public bool AutoScroll {
			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
			set {
			}
		} 

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void StartTimer()
        {
            // BeginInvokeOnMainThread queues the call and returns at once. The timer is created on
            // the main thread later, even when this is called from the main thread.
            BeginInvokeOnMainThread(this.CreateTimer);
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        protected override void Dispose(bool disposing)
        {
            // The timer cleanup runs before base.Dispose, while this object has not yet been
            // disposed.
            this.CleanupTimer();
            base.Dispose( disposing );
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void CleanupTimer()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void TimerElapsed(object s, EventArgs e)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void ScrollToNextPage()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void CreateTimer()
        {
        }
    }
}
