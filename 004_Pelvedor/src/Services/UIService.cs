/*
 * Presents iOS alerts and modal view controllers for the app and caches table cell heights. The
 * modal paths resolve a controller and look at the current top controller. They then either push
 * onto an existing modal navigation stack or wrap the controller in a new navigation controller
 * and present it through DismissModalViewController. That method first clears whatever the
 * presenter already shows and wires a Done button to a callback. The overloads taking options
 * dispatch on ModalViewStyle to helpers that differ only in transition or presentation style, and
 * cell heights live in a dictionary guarded by syncRoot.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using CoreGraphics;

namespace Pelvedor.Services
{
    [Preserve(AllMembers = true)]
    internal partial class UIService : IUIService
    {
        private readonly object syncRoot;
        /// <summary>
        /// Keyed by item.GetHashCode() plus row index, and read or written only under syncRoot.
        /// </summary>
        private readonly Dictionary<int, nfloat> cachedCellHeights;

        public UIService()
            : base()
        {
            this.syncRoot = new object();
            this.cachedCellHeights = new Dictionary<int, nfloat>();
        }

        public void CloseAllAlertMessages()
        {
        }

        public void Alert(string title, string message, string first, Action<int> firstHandler, string second, Action<int> secondHandler)
        {
            // Button index 0 runs firstHandler and any other index runs secondHandler; a null
            // handler for the tapped button is skipped.
            ShowAlertMessage(title, message, new[] { first, second }, index => (index == 0 ? firstHandler : secondHandler)?.Invoke(index));
        }

        public void Alert(string title, string message)
        {
            ShowAlertMessage(title, message, new[] { "OK" });
        }

        public void LayoutViewGroup(ApplicationFontSize fontSize, UIView view, UIViewController controller, UIView[] views, UIViewLayouter layouter)
        {
            // Stacks the views top to bottom in slots of layouter.Height: each frame is inset by
            // the padding, and top advances by the full slot. With Padding.Top 10, Padding.Bottom
            // 10 and Height 50, the first view sits at y 10 with height 30 and the second at y 60.
            var top = layouter.Padding.Top;
            foreach (var child in views)
            {
                // Labels take a system font whose point size is the numeric value of the fontSize
                // enum.
                if (child is UILabel)
                    ((UILabel)child).Font = UIFont.SystemFontOfSize((int)fontSize);
                child.Frame = new CGRect(layouter.Padding.Left, top, view.Bounds.Width - layouter.Padding.Left - layouter.Padding.Right, layouter.Height - layouter.Padding.Top - layouter.Padding.Bottom);
                view.AddSubview(child);
                top += layouter.Height;
            }
        }

        public T CreateWidgetController<T>(string folder) where T : WidgetBase, new()
        {
            return new T();
        }

        #region Show and Close modal view

        /// <summary>
        /// Despite its name, this presents viewController. The top controller here is the root of
        /// the application navigation stack, not the topmost presented one, and it stays null when
        /// there is no stack.
        /// </summary>
        public void DismissModalView(object controllerInstance)
        {
            UIViewController viewController = controllerInstance as UIViewController;
            if(viewController != null)
            {
                UIViewController topController = null;
                UINavigationController nav = ApplicationContext.Navigation;
                if(nav != null && nav.ViewControllers.Length != 0)
                    topController = nav.ViewControllers[0];
                
                // When that root already shows a modal controller, the work is handed to
                // DismissModalViewWithCallback with an empty callback.
                if(topController != null && topController.ModalViewController != null)
                {
                    DismissModalViewWithCallback(viewController, () => {
                    });
                }
                else
                {
                    // Otherwise the controller is wrapped in a new navigation controller, and its
                    // Done button dismisses it.
                    UINavigationController navController = new UINavigationController(rootViewController: viewController);
                    DismissModalViewController(
                        controllerToPresent: navController,
                        callback: () => viewController.DismissViewController(true, null),
                        animated: true,
                        topController: topController
                    );
                }
            }
        }
        /// <summary>
        /// Also presents rather than dismisses: the given callback becomes the Done action of what
        /// is shown.
        /// </summary>
        public void DismissModalViewWithCallback(object controllerInstance, Action callback)
        {
            UIViewController viewController = controllerInstance as UIViewController;
            if(viewController != null)
            {
                UIViewController topController = null;
                UINavigationController nav = ApplicationContext.Navigation;
                if(nav != null && nav.ViewControllers.Length != 0)
                    topController = nav.ViewControllers[0];

                // If the root already shows something modally, the controller is presented as is
                // and Done runs only the caller's callback. Otherwise it is wrapped in a
                // navigation controller, and Done runs the callback first and then dismisses the
                // controller.
                if(topController != null && topController.ModalViewController != null)
                {
                    DismissModalViewController(
                        controllerToPresent: viewController,
                        callback: callback,
                        animated: true,
                        topController: topController
                    );
                }
                else
                {
                    UINavigationController navController = new UINavigationController(rootViewController: viewController);
                    DismissModalViewController(
                        controllerToPresent: navController,
                        callback: () => {
                            callback();
                            viewController.DismissViewController(true, null);
                        },
                        animated: true,
                        topController: topController
                    );
                }
            }
        }

        #endregion

        #region Helper methods

        public void ShowAlertMessage(String title, String message, String[] buttons, Action<Int32> onButtonClickHandler = null)
        {
            UIAlertView alertView = new UIAlertView {
                Title = title,
                Message = message
            };
            // The handler reports the tapped index and disposes the alert only when a click
            // handler was supplied.
            EventHandler<UIButtonEventArgs> dismissedHandler = (sender, e) => {
                if(onButtonClickHandler != null)
                {
                    onButtonClickHandler((int)e.ButtonIndex);
                    alertView.Dispose();
                }
            };

            // A null buttons array yields a single localized OK button; otherwise there is one
            // button per entry, in order, so indexes match the array.
            if(buttons == null)
                alertView.AddButton(title: StringResources.Get(id: StringResources.OKButton));
            else
                foreach(String s in buttons)
                    alertView.AddButton(s);

            alertView.Dismissed += dismissedHandler;
            alertView.Show();
        }

        public void ShowModalView(ApplicationItem applicationItem)
        {
            // The top controller comes from the context here, not from the navigation stack as in
            // DismissModalView.
            UIViewController viewController = ContextService.Context.GetViewController(applicationItem);
            UIViewController topController = ContextService.Context.GetTopController();

            if(viewController == null)
            {
                Log.Error("could not resolve application to viewController \n{0}", applicationItem);
                return;
            }

            // On a modal root the controller is handed to DismissModalViewWithCallback. Its Done
            // action then runs the nested unanimated DismissModalViewController call, whose own
            // Done dismisses the top controller.
            if(topController.IsModalRoot())
                DismissModalViewWithCallback(
                    controllerInstance: viewController,
                    callback: () => {
                        DismissModalViewController(
                            controllerToPresent: viewController,
                            callback: () => topController.DismissViewController(true, null),
                            animated: false);
                    }
                );
            else
            {
                // Outside a modal root, the controller is wrapped in a navigation controller and
                // presented animated from the top controller, and Done dismisses what the top
                // controller presents.
                UINavigationController navController = new UINavigationController(viewController);
                DismissModalViewController(
                    controllerToPresent: navController,
                    callback: () => topController.DismissViewController(true, null),
                    animated: true,
                    topController: topController
                );
            }
        }
        public void ShowModalView(ApplicationItem applicationItem, ModalViewOptions options)
        {
            UIViewController viewController = ContextService.Context.GetViewController(applicationItem);
            UIViewController topController = ContextService.Context.GetTopController();

            if(viewController == null)
            {
                Log.Error("could not resolve application to viewController \n{0}", applicationItem);
                return;
            }

            // Either way the options overload for controllers does the presenting; on a modal root
            // it is deferred to the Done action set up by DismissModalViewWithCallback.
            if(topController.IsModalRoot())
                DismissModalViewWithCallback(
                    controllerInstance: viewController,
                    callback: () => {
                        ShowModalView(
                            controllerInstance: viewController,
                            options: options
                        );
                    }
                );
            else
                ShowModalView(
                    controllerInstance: viewController,
                    options: options
                );
        }

        /// <summary>
        /// Takes a ready controller instead of resolving one; an object that is not a
        /// UIViewController is logged and ignored.
        /// </summary>
        public void ShowModalView(object controllerInstance)
        {
            UIViewController viewController = controllerInstance as UIViewController;
            UIViewController topController = ContextService.Context.GetTopController();

            if(viewController == null)
            {
                Log.Error("could not resolve application to viewController \n{0}", controllerInstance);
                return;
            }
            // An existing modal root keeps its stack: the controller is pushed onto the navigation
            // controller from GetModalRoot instead of being presented.
            if(topController.IsModalRoot())
            {
                UINavigationController navController = topController.GetModalRoot();
                navController.PushViewController(viewController, true);
            }
            else
            {
                UINavigationController navController = new UINavigationController(viewController);
                DismissModalViewController(
                    controllerToPresent: navController,
                    callback: () => topController.DismissViewController(true, null),
                    animated: true,
                    topController: topController
                );
            }
        }
        public void ShowModalView(object controllerInstance, ModalViewOptions options)
        {
            // Each style casts the instance to UIViewController, and a non-controller becomes
            // null, so the helper logs and returns. Styles without a case fall back to the plain
            // ShowModalView(object).
            switch(options.ModalViewStyle)
            {
                case ModalViewStyle.FlipHorizontal:
                    ShowModalViewWithFlipHorizontalTransition(controllerInstance: controllerInstance as UIViewController, options: options);
                    break;
                case ModalViewStyle.CoverVertical:
                    ShowModalViewWithCoverVirticalTransition(controllerInstance: controllerInstance as UIViewController, options: options);
                    break;
                case ModalViewStyle.PopUp:
                    ShowModalViewAsPopUp(controllerInstance: controllerInstance as UIViewController, options: options);
                    break;
                default:
                    ShowModalView(
                        controllerInstance: controllerInstance
                    );
                    break;
            }
        }

        private void ShowModalViewWithFlipHorizontalTransition(UIViewController controllerInstance, ModalViewOptions options)
        {
            UIViewController viewController = controllerInstance;
            UIViewController topController = ContextService.Context.GetTopController();

            if(viewController == null)
            {
                Log.Error("could not resolve application to viewController \n{0}", controllerInstance);
                return;
            }
            // Same flow as ShowModalView(ApplicationItem), but both presentations use the
            // horizontal flip transition.
            if(topController.IsModalRoot())
                DismissModalViewWithCallback(
                    controllerInstance: viewController,
                    callback: () => {
                        DismissModalViewController(
                            controllerToPresent: viewController,
                            callback: () => topController.DismissViewController(true, null),
                            animated: false,
                            topController: topController,
                            transition: UIModalTransitionStyle.FlipHorizontal
                        );
                    }
                );
            else
            {
                UINavigationController navController = new UINavigationController(viewController);
                DismissModalViewController(
                    controllerToPresent: navController,
                    callback: () => topController.DismissViewController(true, null),
                    animated: true,
                    topController: topController,
                    transition: UIModalTransitionStyle.FlipHorizontal
                );
            }
        }

        private void ShowModalViewWithCoverVirticalTransition(UIViewController controllerInstance, ModalViewOptions options)
        {
            UIViewController viewController = controllerInstance;
            UIViewController topController = ContextService.Context.GetTopController();

            if(viewController == null)
            {
                Log.Error("could not resolve application to viewController \n{0}", controllerInstance);
                return;
            }
            // Like the flip variant but with the vertical cover transition, which is also
            // DismissModalViewController's default.
            if(topController.IsModalRoot())
                DismissModalViewWithCallback(
                    controllerInstance: viewController,
                    callback: () => {
                        DismissModalViewController(
                            controllerToPresent: viewController,
                            callback: () => topController.DismissViewController(true, null),
                            animated: false,
                            topController: topController,
                            transition: UIModalTransitionStyle.CoverVertical
                        );
                    }
                );
            else
            {
                UINavigationController navController = new UINavigationController(viewController);
                DismissModalViewController(
                    controllerToPresent: navController,
                    callback: () => topController.DismissViewController(true, null),
                    animated: true,
                    topController: topController,
                    transition: UIModalTransitionStyle.CoverVertical
                );
            }
        }

        private void ShowModalViewAsPopUp(UIViewController controllerInstance, ModalViewOptions options)
        {
            UIViewController viewController = controllerInstance;
            UIViewController topController = ContextService.Context.GetTopController();

            if(viewController == null)
            {
                Log.Error("could not resolve application to viewController \n{0}", controllerInstance);
                return;
            }
            // Uses the page-sheet presentation style with the default transition, where the other
            // helpers keep full screen.
            if(topController.IsModalRoot())
                DismissModalViewWithCallback(
                    controllerInstance: viewController,
                    callback: () => {
                        DismissModalViewController(
                            controllerToPresent: viewController,
                            callback: () => topController.DismissViewController(true, null),
                            animated: false,
                            topController: topController,
                            presentationStyle: UIModalPresentationStyle.PageSheet
                        );
                    }
                );
            else
            {
                UINavigationController navController = new UINavigationController(viewController);
                DismissModalViewController(
                    controllerToPresent: navController,
                    callback: () => topController.DismissViewController(true, null),
                    animated: true,
                    topController: topController,
                    presentationStyle: UIModalPresentationStyle.PageSheet
                );
            }
        }

        public void AddHeightForRow(Object item, NSIndexPath path, nfloat height)
        {
            // The key is hash plus row, so different items can share a key. An item hashing to
            // 1000 at row 2 and one hashing to 1001 at row 1 both use 1002, and the later write
            // wins.
            lock(syncRoot)
                // get hash code for item and add offset according to row number
                cachedCellHeights[item.GetHashCode() + (int)path.Row] = height;
        }

        /// <summary>
        /// The height stored by AddHeightForRow; 0 when none was stored.
        /// </summary>
        public nfloat GetHeightForRow(Object item, NSIndexPath path)
        {
            nfloat height;
            lock(syncRoot)
                if(cachedCellHeights.TryGetValue(item.GetHashCode() + (int)path.Row, out height))
                    return height;
            return 0;
        }

        /// <summary>
        /// Dismisses what the top controller shows modally and presents controllerToPresent in its
        /// place; its close button runs the callback.
        /// </summary>
        private void DismissModalViewController(UIViewController controllerToPresent, Action callback, bool animated,
            UIViewController topController = null,
            UIModalTransitionStyle transition = UIModalTransitionStyle.CoverVertical,
            UIModalPresentationStyle presentationStyle = UIModalPresentationStyle.FullScreen)
        {
            // An explicit topController wins, and a null one falls back to the context's top
            // controller. With neither, nothing is presented.
            UIViewController presenter = topController ?? ContextService.Context.GetTopController();
            if(presenter == null)
            {
                Log.Error("no controller to present \n{0}", controllerToPresent);
                return;
            }
            // Anything the presenter already shows is dismissed without animation so the new
            // controller can be presented from it.
            if(presenter.PresentedViewController != null)
                presenter.DismissViewController(false, null);

            UINavigationController navController = controllerToPresent as UINavigationController;
            // The Done button goes on the navigation controller's first child, or on the
            // controller itself when it is not a navigation controller. Tapping it only runs the
            // callback, which must do any dismissing.
            UIViewController content = navController != null && navController.ViewControllers.Length != 0 ? navController.ViewControllers[0] : controllerToPresent;
            content.NavigationItem.LeftBarButtonItem = new UIBarButtonItem(UIBarButtonSystemItem.Done, (sender, e) => {
                if(callback != null)
                    callback();
            });
            // Transition and presentation style are set on the outer controller before presenting,
            // since that is the controller UIKit presents.
            controllerToPresent.ModalTransitionStyle = transition;
            controllerToPresent.ModalPresentationStyle = presentationStyle;
            presenter.PresentViewController(controllerToPresent, animated, null);
        }
        #endregion
    }
}
