/*
 * Lays out the navigation bar of a view controller from the app's actions and reaches the menu
 * controller that a menu action toggles. RefreshActions puts "tab_left" actions on the left and
 * sorts the rest onto the right, using the bar button views the actions built. ToggleMenu finds
 * the controller in front, walks up to the menu controller holding it and toggles its menu;
 * ActionList uses the same lookup to tell whether a page sits in a tab bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CoreGraphics;
using CoreLocation;
using UIKit;
using Foundation;
using ObjCRuntime;

namespace Pelvedor
{
	public static class ActionController
	{
		public static void RefreshActions (UIViewController context)
		{
			var barActions = new List<AMAction> ();
			IEnumerable<AMAction> menuActions = ApplicationInfo.Current.Actions.Values.Where (a => a.Categorie == "tab_right_left_menu");

			var actionList = ApplicationInfo.Current.AllActions;

			// Each "tab_left" action replaces the left bar item, so with several the last one
			// wins; every other category, the menu categories included, goes to the right.
			foreach (var a in actionList) {
				if (a.Categorie == "tab_left")
					context.NavigationItem.LeftBarButtonItem = a.ButtonView;
				else
					barActions.Add (a);
			}
			// Clearing first means a page without right actions shows none, rather than keeping
			// the previous page's buttons.
			context.NavigationItem.RightBarButtonItems = null;
			if (barActions.Count == 0)
				return;

			// A single action is shown as it is, even when it is the context menu button.
			if (barActions.Count == 1) {
				SetActiveActions (context, barActions);
				return;
			}

			// OrderBy is stable, so actions of equal rank keep their list order. Ranks: metamenu
			// and any other name 0, @cancel 1, @add_favorite 2, @reload 3. For example [@reload,
			// X, @cancel] becomes [X, @cancel, @reload]; UIKit lays out RightBarButtonItems from
			// the right edge inward, so X ends rightmost.
			var sorted = barActions.OrderBy (delegate(AMAction a) {
				int order;

				switch (a.Name) {
				case "@cancel":
					order = 1;
					break;
				case "@reload":
					order = 3;
					break;
				case "@add_favorite":
					order = 2;
					break;
				case "@navigate_metamenu":
					order = 0;
					break;
				default:
					order = 0;
					break;
				}
				return order;
			});

			// When one button would remain without the context menu button, that button alone is
			// shown and the context menu button is dropped; with two or more others, every sorted
			// action, the context menu included, is shown.
			var withoutMenu = sorted.Where (a => a.Name != "@navigate_contextmenu");

			if (withoutMenu.Count () == 1) {
				SetActiveActions (context, withoutMenu);
				return;
			}
			SetActiveActions (context, sorted);
		}

		internal static void ToggleMenu ()
		{
			// Does nothing when no controller is in front or no menu controller is found for it.
			var vc = CurrentController;

			if (vc == null)
				return;
			
			var menu = vc.GetMenuPageController (true);
			if (menu == null)
				return;
			
			menu.ToggleMenu ();
		}

		/// <summary>
		/// The menu controller that holds the controller: the controller itself when it is one,
		/// else (with searchParents) the nearest of its parents that is one, else the root.
		/// Null when none of them holds a menu.
		/// </summary>
		internal static IMenuController GetMenuPageController (this UIViewController vc, bool searchParents)
		{
			// Without searchParents the loop runs once, checking only vc itself, before falling
			// back to the root.
			for (var c = vc; c != null; c = searchParents ? c.ParentViewController : null) {
				var menu = c as IMenuController;
				if (menu != null)
					return menu;
			}
			return AppDelegate.RootViewController as IMenuController;
		}

		/// <summary>
		/// The controller in front: the top of the app's navigation stack, else the root.
		/// </summary>
		internal static UIViewController CurrentController {
			get {
				var navigation = AppDelegate.NavigationController;
				return navigation != null && navigation.TopViewController != null ? navigation.TopViewController : AppDelegate.RootViewController;
			}
		}

		static void SetActiveActions (UIViewController context, IEnumerable<AMAction> actions)
		{
			context.NavigationItem.RightBarButtonItems = actions.Select (a => a.ButtonView).ToArray ();
		}
	}
}
