using System;
using UIKit;
using CoreGraphics;

namespace Pelvedor
{
    /// <summary>
    /// Scroll delegate that only reports when the user starts dragging.
    /// </summary>
    class DragginCaptureDelegate : UIScrollViewDelegate
    {
        private Action onDraggingStarted;
        public Action OnDraggingStarted { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { onDraggingStarted = value; } }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DragginCaptureDelegate(Action draggingStarted)
        {
        }

        /// <summary>
        /// Does nothing when no callback is set.
        /// </summary>
        public override void DraggingStarted(UIScrollView scrollView)
        {
            if ( this.onDraggingStarted != null )
                this.onDraggingStarted();
        }
    }

    /// <summary>
    /// Scroll view that acts as a parallax host for views that lay themselves out on scroll.
    /// </summary>
    class DWScrollView : UIScrollView, IParallaxHost
    {
        /// <summary>
        /// The event is backed by a plain delegate field, so handlers are not removed for you and
        /// must be taken off explicitly.
        /// </summary>
        public event Action LayoutParallaxViews
        {
            add { layoutParallaxViews += value; }
            remove { layoutParallaxViews -= value; }
        }

        private Action layoutParallaxViews;
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWScrollView(IntPtr ptr)
            : base( ptr )
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWScrollView()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public DWScrollView(CGRect rect)
            : base( rect )
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public override void LayoutSubviews()
        {
        }
    }
}
