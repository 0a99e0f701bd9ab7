/*
 * A widget controller whose view is hidden and fully transparent. Both constructors and
 * ViewDidLoad set this, so the view stays invisible whichever way it was created and after it
 * loads.
 */
using System;
using UIKit;
using Foundation;
using CoreGraphics;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	class EmptyViewController : WidgetBase
	{
		[MethodImpl (MethodImplOptions.NoInlining)]
		public EmptyViewController() : base ()
		{
			this.View.Hidden = true;
			this.View.Alpha = 0.0f;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public EmptyViewController(IntPtr ptr) : base (ptr)
		{
			this.View.Hidden = true;
			this.View.Alpha = 0.0f;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void ViewDidLoad()
		{
			this.View.Hidden = true;
			this.View.Alpha = 0.0f;
		}

	}
}
