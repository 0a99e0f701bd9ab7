using System;
using System.Collections.Generic;

using CoreGraphics;
using Foundation;
using UIKit;

using Pelvedor;
using Pelvedor.Services;
using PelveDor.Controllers;
using Accounts;

namespace Pelvedor
{
    /// <summary>
    /// Settings view controller.
    /// 
    /// </summary>
    internal class SettingsViewController : WidgetBase
    {
        /**
		 * Construct object
		 */
        public SettingsViewController()
        {
        }
            
        static bool fullReload = false;
        static bool restartApp = false;

        /// <summary>
        /// Updates the settings.
        /// </summary>
        void UpdateSettings()
        {

            // basic info

        }

        /// <summary>
        /// Pushes onto the navigation stack when there is one, otherwise presents modally.
        /// </summary>
        void StartDetailAction(UIViewController ctrl)
        {
            Action action = delegate () {
                ctrl.ModalTransitionStyle = UIModalTransitionStyle.CoverVertical;
                PresentViewController(ctrl, true, null);
            };

            if (NavigationController != null)
            {
                action = delegate ()
                {
                    NavigationController.PushViewController(ctrl, true);
                };
            }

            // handler is built but never attached, so only the direct action() call runs.
            BeginInvokeOnMainThread(delegate
            {
                EventHandler handler = null;
                handler = delegate
                {
                    action();
                    NavigationController.WillShowViewController -= handler;
                };
                action();
            });
        }

        /// <summary>
        /// Sets cardCtrl.Widget to the chosen item, then pushes or presents cardCtrl.
        /// </summary>
        void StartDetailAction(ApplicationItem appItem)
        {
            bool animate = restartApp == false;
            Action action = delegate
            {
                cardCtrl.Widget = appItem;
                cardCtrl.ModalTransitionStyle = UIModalTransitionStyle.CoverVertical;
                PresentViewController(cardCtrl, true, null);
            };

            if (NavigationController != null)
            {
                action = delegate
                {
                    cardCtrl.Widget = appItem;
                    NavigationController.PushViewController(cardCtrl, true);
                };
            }

            BeginInvokeOnMainThread(delegate
            {
                EventHandler handler = null;
                handler = delegate
                {
                    action();
                    NavigationController.WillShowViewController -= handler;
                };
                action();
            });
        }

        /// <summary>
        /// Assumes a navigation controller; without one this throws.
        /// </summary>
        public override void ViewWillAppear(bool animated)
        {
            NavigationController.SetNavigationBarHidden(false, false);

            base.ViewWillAppear(animated);
        }


        void FullReload()
        {
        }

        /// <summary>
        /// Views the did appear.
        /// </summary>
        /// <param name="animated">If set to <c>true</c> animated.</param>
        public override void ViewDidAppear(bool animated)
        {
            // restartApp is static, so the restart message shows on every appearance once it is
            // set.
            if (restartApp)
            {
                (new UIAlertView("", "De app wordt nu opnieuw opgestart...", null, "OK")).Show();
                FullReload();
            }

            base.ViewDidAppear(animated);
        }

        /// <summary>
        /// Reload this instance.
        /// </summary>
        public void Reload()
        {
            // Calls ViewDidLoad again, which also repeats base.ViewDidLoad and queues another
            // table refresh.
            ViewDidLoad();
        }

        public override void ViewDidLoad()
        {
            WidgetTableView tableView = (WidgetTableView)TableView;

            /// Source for tableView
            List<ApplicationItem> sourceList = RootWidgets;

            /// Cached source for tableView
            List<ApplicationItem> sourceCachedList = cachedList;


            // The refresh is queued to run later on the main thread, so base.ViewDidLoad completes
            // before the table is reloaded.
            BeginInvokeOnMainThread(delegate
            {
                RefreshWidgetTableData();

                UpdateSettings();
                UpdateFrame();
                TableView.ReloadData();
            });
            base.ViewDidLoad();
        }

        /// <summary>
        /// On disappear this instance.
        /// 
        /// </summary>
        /// <param name="animated">If set to <c>true</c> animated.</param>
        public override void ViewDidDisappear(bool animated)
        {
            WidgetTableView tableView = (WidgetTableView)TableView;
            // Clears the selected view on every shown row and its cell, but only when the table
            // has an active view.
            if (tableView.ActiveView != null)
            {
                for (int i = 0; i < tableView.ArrayOfShownValues.Count;i++) {
					tableView.ArrayOfShownValues[i].SelectedView = null;
					tableView.ArrayOfShownValues[i].Cell.SelectedView = null;
				}
			}
        }

        /// <summary>
        /// Controller that shows a chosen setting's item.
        /// </summary>
        CardController cardCtrl = new CardController();

        /// <summary>
        /// Rows shown before the last refresh.
        /// </summary>
        List<ApplicationItem> cachedList;

        WidgetTableView widgetTableView;

        /// <summary>
        /// The table of setting rows, made on first use inside the view.
        /// </summary>
        UITableView TableView
        {
            get
            {
                if (widgetTableView == null)
                {
                    widgetTableView = new WidgetTableView(View.Bounds);
                    View.AddSubview(widgetTableView);
                }
                return widgetTableView;
            }
        }

        /// <summary>
        /// The setting items: the children of this screen's item.
        /// </summary>
        List<ApplicationItem> RootWidgets
        {
            get { return ApplicationItem?.Children ?? new List<ApplicationItem>(); }
        }

        /// <summary>
        /// Fills the table with a row for each setting item.
        /// </summary>
        void RefreshWidgetTableData()
        {
            WidgetTableView tableView = (WidgetTableView)TableView;
            cachedList = RootWidgets;
            tableView.ArrayOfShownValues.Clear();
            foreach (var item in cachedList)
            {
                var cell = new WidgetTableViewCell();
                cell.TextLabel.Text = item.Caption;
                tableView.ArrayOfShownValues.Add(new WidgetTableRow { Item = item, Cell = cell });
            }
        }

        /// <summary>
        /// Sizes the table to the view.
        /// </summary>
        void UpdateFrame()
        {
            TableView.Frame = View.Bounds;
        }

    }


}
