/*
 * A view meant to show CMS items in a ScrollingContainer. It passes data straight to that scroller
 * and stores a callback for the selected item.
 */
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	class FeatureItemsWithTemplateView : UIView
    {
        private ScrollingContainer<CMSListContent> scroller;
        private LayoutTemplate measureItem;
        private LayoutDefinition layoutDef;
        private Style style;
        private Action<CMSListContent> selectItem;
        /// <summary>
        /// The setter writes to scroller.Data, so the scroller must already exist when Data is set.
        /// </summary>
        public IList<CMSListContent> Data { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { scroller.Data = value; } }
        public Action<CMSListContent> SelectItem { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { selectItem = value; } }
        /// <summary>
        /// The base frame starts at x equal to the screen width, just past the right edge, and is
        /// 190 wide and 105 high.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public FeatureItemsWithTemplateView(string template, Style style)
            : base( new CGRect( UIScreen.MainScreen.Bounds.Width, ( System.nfloat )0f, ( System.nfloat )190f, ( System.nfloat )105f ) )
        {
        }

        /// <summary>
        /// The Export attribute makes the method callable through the Objective-C selector "Tap",
        /// for example as the target of a gesture recognizer.
        /// </summary>
        [Export( "Tap" )]
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void Tap()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public FeatureItemsWithTemplateView(IntPtr ptr)
            : base( ptr )
        {
        }
    }
}
