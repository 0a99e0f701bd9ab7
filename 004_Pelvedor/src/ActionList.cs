/*
 * Keeps the actions of one application item by name. UpdateAppItem rebuilds the set: it cleans up
 * the old actions, adds a fresh copy of each shared static action, then adds the item's own
 * actions. Refresh then decides whether the context menu action stays, and Cleanup releases
 * everything. The static actions are templates built once for the whole app; only copies go into a
 * list, so changing the fields of one list's action leaves the templates as they are.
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
	partial class ActionList
	{
		static int IdCounter = 9999;
		ApplicationItem context;
		Dictionary<string, AMAction> actions;

		/// <summary>
		/// Templates keyed by name; each template's ActionIcon setter builds its button when this
		/// dictionary is first created.
		/// </summary>
		static Dictionary<string, AMAction> staticActions { get; } =
			new Dictionary<string, AMAction> () {
				{ "@add_favorite", new AMAction () {
						Name = "@add_favorite",
						Categorie = "tab_right_center",
						ActionIcon = ActionIcon.Favorize,
						Action = delegate {
							// Marks the item the current page shows as a favourite, skipped when
							// no page or item is shown, then opens and commits an animation block
							// with ApplicationEvents.Instance as its delegate.
							var page = WidgetBase.CurrentPage;
							if (page != null && page.DisplayedApplicationItem != null)
								FavoriteData.MarkAsFavorite (page.DisplayedApplicationItem);
							UIView.BeginAnimations ("FavoriteButton");

							UIView.SetAnimationDelegate (ApplicationEvents.Instance);
							UIView.CommitAnimations ();
						}
					}},
				{"@reload", new AMAction() {
						Name = "@reload",
						Categorie = "tab_navigation_right",
						ActionIcon = ActionIcon.Reload,
						Action = delegate {
							var page = WidgetBase.CurrentPage;
							var item = page != null ? page.DisplayedApplicationItem : null;
							if (item != null)
								((AppDelegate)UIApplication.SharedApplication.Delegate).HandleUrl (NSUrl.FromString ("app://" + item.Name));
						}
					}},
				{"@navigate_menu", new AMAction() {
						Name = "@navigate_menu",
						Categorie = "tab_left",
						ActionIcon = ActionIcon.ContentMenu,
						Action = ActionController.ToggleMenu,
					}},
				{"@navigate_contextmenu", new AMAction() {
						Name = "@navigate_contextmenu",
						Categorie = "tab_right_left",
						ActionIcon = ActionIcon.ContentMenu,
						Action = ActionController.ToggleMenu,
					}},
				{"@navigate_metamenu", new AMAction() {
						Name = "@navigate_metamenu",
						Categorie = "tab_right_center",
						ActionIcon = ActionIcon.MetaMenu,
						Action = delegate {
							ActionController.ToggleMenu ();
						},
						Visible = false
					}},

				{"@cancel", new AMAction() {
						Name = "@cancel",
						Categorie = "tab_right",
						ActionIcon = ActionIcon.Cancel,
						 Priority = ActionPriority.OnlyIcon,
						Action = delegate {
							// Leaves the controller in front: popped when it sits in a navigation
							// stack, dismissed otherwise.
							var vc = ActionController.CurrentController;
							if (vc.NavigationController != null) {
								vc.NavigationController.PopViewController(true);
							} else {
								vc.DismissViewController(true, null);
							}
						}
					}},
			};

		public static IEnumerable<AMAction> StaticActions { get { return staticActions.Values; } }

		public IEnumerable<AMAction> Actions { get { return actions.Values; } }

		/// <summary>
		/// Throws KeyNotFoundException for a name not in the list.
		/// </summary>
		internal AMAction this [string key] { get { return actions [key]; } }

		/// <summary>
		/// Starts empty; the context parameter is not stored here, UpdateAppItem sets it.
		/// </summary>
		internal ActionList (ApplicationItem context)
		{
			this.actions = new Dictionary<string, AMAction> ();
		}

		internal void UpdateAppItem (ApplicationItem context)
		{
			this.context = context;
			// Old actions are cleaned up before the clear so their button tap handlers are taken
			// off.
			foreach (var action in actions.Values) {
				action.Cleanup ();
			}
			actions.Clear ();
			// Copies go in, not the templates, so the Priority change Refresh makes stays in this
			// list.
			foreach (var action in  staticActions.Values) {
				actions.Add (action.Name, new AMAction (action));
			}

			var appActions = this.context != null ? this.context.Actions : null;

			// An item without actions keeps only the static ones.
			if (appActions == null) {
				return;
			}
			foreach (var action in appActions) {
				// Dictionary.Add throws ArgumentException on a repeated name, so the item's
				// actions must not share a name with a static action or with each other.
				actions.Add (action.Name, action);
			}
		}

		/// <summary>
		/// An absent name, or a name mapped to null, is left alone.
		/// </summary>
		internal void RemoveAction (string name)
		{
			AMAction action;

			if (actions.TryGetValue (name, out action) && action != null)
				actions.Remove (name);
		}


		/// <summary>
		/// Decides the fate of the context menu action. When the controller (the one given, else
		/// the one in front) is held by a tab bar controller, the action stays and shows name and
		/// icon. Otherwise it stays only when there is no item or the item has a
		/// "tab_right_left_menu" action; in every other case it is removed.
		/// </summary>
		internal void Refresh (UIViewController contenxt = null)
		{
			AMAction action;

			this.actions.TryGetValue ("@navigate_contextmenu", out action);

			if ((contenxt ?? ActionController.CurrentController).GetMenuPageController (true) is UITabBarController) {
				if (action != null)
					action.Priority = ActionPriority.NameAndIcon;
				return;
			}

			var page = context;
			if ((page == null) || (page.Actions != null && page.Actions.Any (a => a.Categorie == "tab_right_left_menu")))
				return;

			if (action != null)
				RemoveAction ("@navigate_contextmenu");
		}

		public void Cleanup ()
		{
			foreach (var pair in actions) {
				var action = pair.Value;
				action.Cleanup ();
			}
			this.actions.Clear ();
		}
	}
}
