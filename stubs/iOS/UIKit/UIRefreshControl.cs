// Stand-in of the iOS SDK: a pull-to-refresh control keeps whether it is refreshing; a pull is made with SendActionForControlEvents(ValueChanged).
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UIRefreshControl : UIControl
	{
		public UIRefreshControl () { }

		public virtual bool Refreshing { get; private set; }
		public virtual NSAttributedString AttributedTitle { get; set; }

		public virtual void BeginRefreshing () => Refreshing = true;
		public virtual void EndRefreshing () => Refreshing = false;

	}
}
