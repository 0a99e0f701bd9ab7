using System;
using System.Collections.Generic;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The pages of an infinity tab menu: the screens of the menu's children in one root view,
	/// each in the child area. Next and Previous move one page along and wrap around at either
	/// end, so the row of pages has no end.
	/// </summary>
	internal class TabMenuInfinityController : AnimationNavigationController
	{
		readonly UIView root;
		readonly List<UIViewController> childViewControllers = new List<UIViewController> ();
		readonly CGRect childRectangle;

		internal TabMenuInfinityController (UIView view, IAMSiblingNavigation<UIViewController> browser, CGRect childRectangle) : base (view, browser, null)
		{
			this.childRectangle = childRectangle;
			root = new UIView (view.Bounds);
		}

		/// <summary>
		/// The number of pages of the menu.
		/// </summary>
		internal int MenuItemCount { get; set; }

		/// <summary>
		/// Raised after Next or Previous moved to another page.
		/// </summary>
		internal event EventHandler SwitchedChild;

		/// <summary>
		/// The view that holds the pages.
		/// </summary>
		internal UIView RootView {
			get { return root; }
		}

		internal UIViewController[] ChildViewControllers {
			get { return childViewControllers.ToArray (); }
		}

		internal void AddChildViewController (UIViewController controller)
		{
			if (controller != null && !childViewControllers.Contains (controller))
				childViewControllers.Add (controller);
		}

		internal void AddChildViewControllers (IEnumerable<UIViewController> controllers)
		{
			foreach (var controller in controllers)
				AddChildViewController (controller);
		}

		/// <summary>
		/// Shows the view in the child area on top of the other pages.
		/// </summary>
		internal void AddChildRootView (UIView view)
		{
			if (view == null)
				return;
			view.Frame = childRectangle;
			root.AddSubview (view);
		}

		internal override void Next ()
		{
			Switch (browser.Index + 1);
		}

		internal override void Previous ()
		{
			Switch (browser.Index - 1);
		}

		void Switch (int index)
		{
			var count = MenuItemCount > 0 ? MenuItemCount : browser.Count;
			if (count == 0)
				return;
			// Past the last page comes the first again, and before the first the last.
			index = ((index % count) + count) % count;
			var controller = MoveTo (index);
			if (controller == null)
				return;
			AddChildViewController (controller);
			AddChildRootView (controller.View);
			var handler = SwitchedChild;
			if (handler != null)
				handler (this, EventArgs.Empty);
		}

		public override void Dispose ()
		{
			base.Dispose ();
			root.RemoveFromSuperview ();
		}
	}
}
