/*
 * Two pieces of scroll handling: a scroll view delegate that passes the start of a drag on to an
 * optional action, and a scroll view that records which way its horizontal offset last moved.
 * After each of its own layouts, the scroll view also raises an event for parallax views. Each
 * constructor subscribes TrackDirection to Scrolled, so Direction follows offset changes however
 * the view is created.
 */
using System;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
    class DragginCaptureDelegate : UIScrollViewDelegate
    {
        private Action onDraggingStarted;
        /// <summary>
        /// Replaces the stored action. Setting null silences the callback, because DraggingStarted
        /// checks for null before calling it.
        /// </summary>
        public Action OnDraggingStarted { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { onDraggingStarted = value; } }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DragginCaptureDelegate(Action draggingStarted)
        {
            this.onDraggingStarted = draggingStarted;
        }

        public override void DraggingStarted(UIScrollView scrollView)
        {
            // With no action set, a drag start does nothing.
            if ( this.onDraggingStarted != null )
                this.onDraggingStarted();
        }
    }

    class DWScrollView : UIScrollView, IParallaxHost
    {
        /// <summary>
        /// The explicit accessors store handlers in the private delegate field, so LayoutSubviews
        /// can invoke that field directly.
        /// </summary>
        public event Action LayoutParallaxViews
        {
            add { layoutParallaxViews += value; }
            remove { layoutParallaxViews -= value; }
        }

        private Action layoutParallaxViews;

        protected DWScrollViewIndicator scrollIndicator;
        protected bool showIndicatorIfOverlyScroll = true;
        protected bool canScrollTop;
        protected bool aniRelaeseDragEnd;
        protected bool aniSetPage;
        protected DWScrollViewDirections? DragEdge;
        protected CGSize contentSize;
        nfloat lastOffsetX;

        /// <summary>
        /// The way the view was last scrolled: left when the offset went down, right when it went up.
        /// </summary>
        public DWScrollViewDirections Direction { get; private set; }

        /// <summary>
        /// If the offset has not changed, Direction keeps its last value. For example, going from
        /// 320 to 300 gives left, and then 300 to 300 leaves it at left. lastOffsetX starts at 0,
        /// so the first scroll is compared against 0.
        /// </summary>
        void TrackDirection(object sender, EventArgs e)
        {
            if (this.ContentOffset.X < lastOffsetX)
                Direction = DWScrollViewDirections.DWScrollViewDirectionLeft;
            else if (this.ContentOffset.X > lastOffsetX)
                Direction = DWScrollViewDirections.DWScrollViewDirectionRight;
            // The offset is stored only after the comparison, so the next Scrolled event is
            // compared with this one.
            lastOffsetX = this.ContentOffset.X;
        }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWScrollView(IntPtr ptr)
            : base( ptr )
        {
            Scrolled += TrackDirection;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWScrollView()
        {
            Scrolled += TrackDirection;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWScrollView(CGRect rect)
            : base( rect )
        {
            Scrolled += TrackDirection;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public override void LayoutSubviews()
        {
            // The base layout runs first, so the parallax handlers see frames that are already
            // laid out.
            base.LayoutSubviews();
            if (layoutParallaxViews != null)
                layoutParallaxViews();
        }
    }
}
