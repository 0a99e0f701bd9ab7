using System;
using System.Linq;

using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Puts content into the app's structure and presents pages over it.
    /// </summary>
    internal static class ViewControllerExtensions
    {
        /// <summary>
        /// Pushes the screen of the item (by its id) on the navigation; a missing screen pushes nothing.
        /// </summary>
        internal static void PushController(this UINavigationController navigation, string id, UIViewController controller, bool animated)
        {
            if (navigation == null || controller == null)
                return;
            navigation.PushViewController(controller, animated);
        }

        /// <summary>
        /// Pushes the screen at its address, with the values its route is given (e.g. the item it
        /// shows); the address is kept in the navigation's route table.
        /// </summary>
        internal static void PushController(this UINavigationController navigation, string id, UIViewController controller, string url, bool animated, object parameters)
        {
            if (navigation == null || controller == null)
                return;
            navigation.RouteTable.Add(url, controller, parameters);
            navigation.PushViewController(controller, animated);
            // Each value is given to the shown screen's property of its name (e.g. currentItem: CurrentItem).
            if (parameters != null)
                foreach (var value in parameters.GetType().GetProperties())
                {
                    var property = controller.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                        .FirstOrDefault(p => p.CanWrite && string.Equals(p.Name, value.Name, System.StringComparison.OrdinalIgnoreCase));
                    if (property != null)
                        property.SetValue(controller, value.GetValue(parameters));
                }
        }

        extension(UIViewController controller)
        {
            /// <summary>
            /// The screen in front: the top screen of the navigation, else the controller itself.
            /// </summary>
            internal UIViewController ActiveController
            {
                get
                {
                    var navigation = controller as UINavigationController ?? controller.NavigationController;
                    return navigation != null && navigation.TopViewController != null ? navigation.TopViewController : controller;
                }
            }
        }

        extension(UINavigationController navigation)
        {
            /// <summary>
            /// The addresses of the screens pushed on the navigation.
            /// </summary>
            internal RouteTable RouteTable
            {
                get { return RouteTable.For(navigation); }
            }
        }

        /// <summary>
        /// Makes content the structure's content: the root of a navigation structure, else its
        /// only child.
        /// </summary>
        internal static void SetContentViewController(this UIViewController structure, UIViewController content)
        {
            if (content == null)
                return;
            var navigation = structure as UINavigationController;
            if (navigation != null)
            {
                navigation.SetViewControllers(new[] { content }, false);
                return;
            }
            foreach (var child in structure.ChildViewControllers)
            {
                child.View.RemoveFromSuperview();
                child.RemoveFromParentViewController();
            }
            structure.AddChildViewController(content);
            content.View.Frame = structure.View.Bounds;
            structure.View.AddSubview(content.View);
        }

        /// <summary>
        /// Presents the controller over the key window's topmost presented controller.
        /// </summary>
        internal static void PresentModalViewController(this UIViewController controller, bool animated)
        {
            var top = UIApplication.SharedApplication.KeyWindow.RootViewController;
            while (top.PresentedViewController != null)
                top = top.PresentedViewController;
            top.PresentViewController(controller, animated, null);
        }

        /// <summary>
        /// The controller leaves its navigation stack, as its back button does.
        /// </summary>
        internal static void PopViewController(this UIViewController controller, bool animated)
        {
            var navigation = controller.NavigationController;
            if (navigation != null)
                navigation.PopViewController(animated);
        }
    
        /// <summary>
        /// The controller at the root of the screen's window (the key window's when it is in none).
        /// </summary>
        internal static UIViewController GetRootController(this UIViewController controller)
        {
            var window = controller.IsViewLoaded && controller.View.Window != null ? controller.View.Window : UIApplication.SharedApplication.KeyWindow;
            return window == null ? null : window.RootViewController;
        }

        /// <summary>
        /// Shows the screen over this one.
        /// </summary>
        internal static void ShowModalController(this UIViewController controller, UIViewController modal, bool animated)
        {
            controller.PresentViewController(modal, animated, null);
        }

        /// <summary>
        /// Has a widget read its data again; other screens have none.
        /// </summary>
        internal static void RefreshDataSource(this UIViewController controller)
        {
            var widget = controller as WidgetBase;
            if (widget != null)
                widget.RefreshDataSource();
        }

        /// <summary>
        /// Sets the right bar buttons of the navigation items' buttons (their own items, for app navigation items).
        /// </summary>
        internal static void SetRightBarButtonItems(this UINavigationItem navigationItem, UINavigationItem[] items, bool animated)
        {
            navigationItem.SetRightBarButtonItems(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(items, i => (i as DWUINavigationItem)?.Button ?? i.RightBarButtonItem)), animated);
        }
    }
}
