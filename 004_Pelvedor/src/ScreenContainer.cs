using System;

using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// The controller a page's view, or a child controller, is shown in.
    /// </summary>
    internal class ScreenContainer : UIViewController
    {
        readonly UIView content;

        /// <summary>
        /// The name of the page the screen shows; its Opened event runs when the screen appears.
        /// </summary>
        internal string PageName { get; set; }

        internal ScreenContainer(UIView content)
        {
            this.content = content;
        }

        internal ScreenContainer(UIViewController child)
        {
            if (child != null)
            {
                AddChildViewController(child);
                content = child.View;
            }
        }

        public override void LoadView()
        {
            View = new UIView(UIScreen.MainScreen.Bounds);
            if (content != null)
            {
                content.Frame = View.Bounds;
                View.AddSubview(content);
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            if (PageName != null)
                IoC.ServiceLocator.Get<ApplicationContext>()?.ScreenOpened(PageName);
        }
    }
}
