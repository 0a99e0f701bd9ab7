/*
 * A like-bar control with a single share button. The View setter finds the button with tag 100 in
 * the supplied view, and a tap raises ShareEventHandler with this as sender and null args. Layout,
 * Location and Size move or resize the supplied view, so View must be set before any of them.
 * Update only records the item's parent.
 */
using System;

using CoreGraphics;

using UIKit;

using Pelvedor.DataModel;

namespace Pelvedor.Controls.Likebar
{
	internal class ShareControl : ILikeBarControl
	{
		private UIButton shareButton;
		private UIView view;
		private bool isThemeable;
		private UIViewController parentVC;
		private ApplicationItem applicationItem;

		public event EventHandler ShareEventHandler;

		public ShareControl(UIViewController parentViewController)
		{
			parentVC = parentViewController;
		}

		private void shareButton_TouchUpInside(object sender, EventArgs e)
		{
			if (ShareEventHandler != null)
			{
				ShareEventHandler(this, null);
			}
		}

		public UIView View
		{
			get { return view; }
			set 
			{ 
				view = value;
				// Tag 100 must be a UIButton; otherwise the cast yields null and the subscription
				// below throws.
				shareButton = view.ViewWithTag(100) as UIButton;
				shareButton.TouchUpInside += shareButton_TouchUpInside;
			}
		}
		
		public void Layout(CGPoint location)
		{
			// Moves the view's origin and keeps its size, like the Location setter.
			CGRect frame = view.Frame;
			frame.X = location.X;
			frame.Y = location.Y;
			view.Frame = frame;
		}
		
		public bool IsThemeable
		{
			set { isThemeable = value; }
		}

		public CGPoint Location
		{
			set { view.Frame = new CGRect(value, view.Frame.Size); }
		}

		public UIView ExtraView
		{
			get { return null; }
		}

		public CGSize Size
		{
			set { view.Frame = new CGRect(view.Frame.Location, value); }
		}
		
		public UIViewController ParentViewController
		{
			set { parentVC = value; }
		}

		public ApplicationItem ApplicationItem
		{
			set { applicationItem = value;
			}
		}
		
		public void Update (CMSListContent item)
		{
			// Stores the parent item only; the button and the event are unaffected.
			applicationItem = item.ParentCMSItem;
		}
	}
}
