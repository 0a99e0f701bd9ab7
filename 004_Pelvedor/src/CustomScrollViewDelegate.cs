using System;
using UIKit;

namespace Pelvedor
{
	class CustomScrollViewDelegate : UIScrollViewDelegate
	{
		Action<UIScrollView> _DidScrolled;

		internal Action<UIScrollView> DidScrolled
		{
			set { _DidScrolled = value; }
		}

		/// <summary>
		/// Scroll events are forwarded only while a callback is set; without one they are dropped.
		/// </summary>
		public override void Scrolled (UIScrollView scrollView)
		{
			if(_DidScrolled != null)
				_DidScrolled(scrollView);
		}

		/// <summary>
		/// We need to add the base construtors because we have a custom ScrollView Delegate
		/// There are the default constructors for UIScrollViewDelegate!
		/// </summary>
		public CustomScrollViewDelegate() : base()
		{
		}

		/// <summary>
		/// This handle constructor lets the runtime rebuild the managed delegate around an existing
		/// native object.
		/// </summary>
		public CustomScrollViewDelegate(IntPtr ptr) : base(ptr)
		{
		}
	}
}
