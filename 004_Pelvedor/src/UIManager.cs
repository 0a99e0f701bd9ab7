/*
 * Drives the app's screen navigation on top of UIKit. Items of the loaded application are turned
 * into controllers, then pushed onto or popped off the navigation controller of the page in front,
 * or presented modally with a close button. Every controller shown for an item is recorded under
 * the item's id in a weakly held registry. Navigation, refresh, pop and kill calls look there for
 * the newest live screen of an item, so NavigateTo goes back to a screen that is already open
 * instead of pushing a second one. Refresh, the detail-view calls and PerformNavigation run
 * through Execute, which moves the work to the main thread and logs exceptions instead of throwing
 * them.
 */
using System;
using UIKit;
using Pelvedor.Services;

namespace Pelvedor
{
	internal static partial class UIManager
	{
		static BaseUIManager<UIViewController> ui;
		static UIView rootView;
		static System.Collections.Generic.Dictionary<string, object>	WebViewCache;
		static System.Threading.AutoResetEvent navigateToGuard;
		/// <summary>
		/// The screens opened per application item id, held weakly.
		/// </summary>
		static readonly System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.List<WeakReference>> openControllers = new System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.List<WeakReference>>();
		/// <summary>
		/// Id of the item navigated to last; InternalHideDetailView pops its screen, and
		/// UpdateReference moves it to a replacing item's id.
		/// </summary>
		static Guid lastDestinationOfNavigation;
		static UIView lastButtonClicked;

		/// <summary>
		/// The navigation controller c is in (or is); without one, that of the topmost presented
		/// page, else the app's root navigation.
		/// </summary>
		static UINavigationController FindNavigationController(UIViewController c)
		{
			var navigation = c as UINavigationController ?? (c != null ? c.NavigationController : null);
			if (navigation != null)
				return navigation;
			var root = AppDelegate.RootViewController;
			if (root == null)
				return null;
			var top = root;
			// Walks the chain of modal presentations up to the page the user actually sees.
			while (top.PresentedViewController != null)
				top = top.PresentedViewController;
			// The front page may itself be a navigation controller or sit inside one; otherwise
			// the root's own navigation is used, and the result is null when the root is not a
			// navigation controller.
			return top as UINavigationController ?? top.NavigationController ?? root as UINavigationController;
		}

		/// <summary>
		/// The newest live screen opened for the item id; null when none is.
		/// </summary>
		internal static UIViewController FindViewController(Guid id)
		{
			lock (openControllers)
			{
				System.Collections.Generic.List<WeakReference> list;
				if (!openControllers.TryGetValue(id, out list))
					return null;
				// Entries whose screen was collected are pruned here, so lookups also keep the
				// registry small; the last entry is the newest because RegisterViewController
				// appends.
				list.RemoveAll(r => !r.IsAlive);
				return list.Count == 0 ? null : (UIViewController)list[list.Count - 1].Target;
			}
		}

		/// <summary>
		/// The live screens opened for the item id, oldest first.
		/// </summary>
		static System.Collections.Generic.List<UIViewController> ViewControllersOf(Guid id)
		{
			lock (openControllers)
			{
				System.Collections.Generic.List<WeakReference> list;
				if (!openControllers.TryGetValue(id, out list))
					return new System.Collections.Generic.List<UIViewController>();
				// Each Target is read once and the collected ones are dropped; the result is a new
				// list, so callers such as UpdateReference can change the registry while walking
				// it.
				return list.ConvertAll(r => r.Target as UIViewController).FindAll(c => c != null);
			}
		}

		/// <summary>
		/// Returns the first item of the current application that matches, or null when no
		/// application is loaded or it has no pages or items.
		/// </summary>
		static ApplicationItem FindItem(Predicate<ApplicationItem> match)
		{
			var app = ContextService.Context.GetApplicationOrNull();
			// Reading the pages loads the definition, which fills Items.
			if (app == null || app.Pages == null || app.Items == null)
				return null;
			return app.Items.Find(match);
		}
		
		#region some utils and debugging methodes

		/// <summary>
		/// Records a screen under its item's id, moving it to the end if it is already there. For
		/// example, with [A, B] registering A again gives [B, A], so FindViewController then
		/// returns A. Dead entries are pruned along the way, and a null item or controller is
		/// ignored.
		/// </summary>
		static void RegisterViewController(ApplicationItem applicationItem, UIViewController viewcontroller)
		{
			if (applicationItem == null || viewcontroller == null)
				return;
			lock (openControllers)
			{
				System.Collections.Generic.List<WeakReference> list;
				if (!openControllers.TryGetValue(applicationItem.Id, out list))
					openControllers[applicationItem.Id] = list = new System.Collections.Generic.List<WeakReference>();
				list.RemoveAll(r => !r.IsAlive || r.Target == viewcontroller);
				list.Add(new WeakReference(viewcontroller));
			}
		}

		internal static void RequestKill (ApplicationItem applicationItem, bool includeChildren, System.Collections.Generic.List<UIViewController> killList)
		{
			
		}

		/// <summary>
		/// Drops the controller from every item's list and prunes dead entries, without touching
		/// the controller itself; emptied lists stay as keys, so RefreshInternal still visits those
		/// ids.
		/// </summary>
		internal static void CleanupViewController(UIViewController reference)
		{
			if (reference == null)
				return;
			lock (openControllers)
			{
				foreach (var list in openControllers.Values)
					list.RemoveAll(r => !r.IsAlive || r.Target == reference);
			}
		}
		
		/// <summary>
		/// Unregisters first so lookups no longer find the screen, then lets a WidgetBase release
		/// its resources; IsCleanedUp keeps a second kill from cleaning up again.
		/// </summary>
		internal static void KillViewController(UIViewController reference)
		{
			CleanupViewController(reference);
			var widget = reference as WidgetBase;
			if (widget != null && !widget.IsCleanedUp)
				widget.CleanUp();
		}

		public static void KillSubviews(UIView[] collection, bool includeChildren, ViewDisposeMethode disposeMethode = ViewDisposeMethode.UnwireAndDispose)
		{

			

		}
		
		/// <summary>
		/// Removes every gesture recognizer attached to the view; a null view throws.
		/// </summary>
		static void KillGestureRecognizer(UIView view)
		{
			if (view.GestureRecognizers != null) {
				foreach (var gr in view.GestureRecognizers) {
					view.RemoveGestureRecognizer (gr);
				}
			}
		}
		
		/// <summary>
		/// For each item, kills only its newest open screen; older screens of the same item stay
		/// registered. When recursive, KillChildren calls back into Kill, so all descendants are
		/// handled too. A null array or null entries are skipped.
		/// </summary>
		public static void Kill(ApplicationItem[] items, bool recursive = true)
		{
			if (items == null)
				return;
			foreach (var item in items)
			{
				if (item == null)
					continue;
				var controller = FindViewController(item.Id);
				if (controller != null)
					KillViewController(controller);
				if (recursive)
					KillChildren(item);
			}
		}

		/// <summary>
		/// Runs the action at once on the calling thread, unlike Execute, and lets its exceptions
		/// propagate.
		/// </summary>
		public static void InvokeWithoutThreadValidation(System.Action action)
		{
			if (action != null)
				action();
		}
		
		/// <summary>
		/// Always recursive: grandchildren and deeper levels are killed as well.
		/// </summary>
		public static void KillChildren(ApplicationItem item)
		{
			if (item != null && item.Children != null)
				Kill(item.Children.ToArray(), true);
		}
		
		public static void KillVisualRoot()
		{

		}
		
		#endregion some utils and debugging methodes
		
		#region push and pop
		
		/// <summary>
		/// Builds the item's screen and pushes it. The navigation found for c is passed to
		/// LoadViewController, and children of a sibling-navigation menu are wrapped so the user
		/// can move between siblings.
		/// </summary>
		internal static void PushViewControllerDW(UIViewController c, ApplicationItem child, bool animated, ITransition transition = null)
		{
			if (child == null)
				return;
			var navigation = FindNavigationController(c);
			var controller = child.LoadViewController(navigation);
			// An item without a controller is reported by LoadViewController; nothing is pushed.
			if (controller == null)
				return;
			// An item of a menu that uses sibling navigation opens in the sibling browser, with the app's transition.
			var menu = child.Parent;
			if (menu != null && menu.UsesSiblingNavigation)
			{
				string effect = null;
				var app = ContextService.Context.GetApplicationOrNull();
				NavigationTransition navigationTransition;
				// The transition is the app setting "NavigationTransition" when it parses as a
				// NavigationTransition; a missing app, a missing setting or an unknown value falls
				// back to Budge.
				if (app == null || !app.Settings.TryGetValue("NavigationTransition", out effect) || !Enum.TryParse(effect, out navigationTransition))
					navigationTransition = NavigationTransition.Budge;
				controller = new SiblingNavigationViewController(controller) { Browser = new SubMenuSiblingBrowser(menu, controller), NavigationTransition = navigationTransition };
			}
			// The item goes along, so the pushed controller, wrapper or not, is registered under
			// the item's id.
			PushViewControllerDW(c, controller, animated, transition, child);
		}
		
		/// <summary>
		/// Transition, binding and registration all happen before the push, so FindViewController
		/// already sees the screen. Without a navigation controller the page is presented modally
		/// over c; if c is also null, nothing is shown, but the screen stays registered.
		/// </summary>
		internal static void PushViewControllerDW(UIViewController c, UIViewController controller, bool animated, ITransition transition = null, ApplicationItem appItem = null)
		{
			if (controller == null)
				return;
			var supportsTransition = controller as ISupportTransition;
			if (supportsTransition != null && transition != null)
				supportsTransition.TransitionObject = transition;
			var widget = controller as WidgetBase;
			// A widget that is already bound keeps its item; only an unbound one is bound to
			// appItem.
			if (widget != null && appItem != null && widget.DisplayedApplicationItem == null)
				widget.BindApplicationItem(appItem, animated);
			// Without an explicit item the widget's own item is used; a controller that has
			// neither is not registered.
			RegisterViewController(appItem ?? (widget != null ? widget.DisplayedApplicationItem : null), controller);
			var navigation = FindNavigationController(c);
			if (navigation != null)
				navigation.PushViewController(controller, animated);
			else if (c != null)
				c.PresentViewControllerDW(controller, animated);
		}

		/// <summary>
		/// Presents item modally from the topmost page above c, or above the app root when c is
		/// null, wrapped in a DWNavigationController unless it already is a navigation controller.
		/// A Done button closes the whole presentation and then calls onClose with item as sender;
		/// buttonLeft picks the side.
		/// </summary>
		internal static void PresentViewControllerDW(this UIViewController c, UIViewController item, bool animated, bool buttonLeft, EventHandler onClose = null)
		{
			if (item == null)
				return;
			var presenter = c ?? AppDelegate.RootViewController;
			// UIKit presents only from a controller that is not already presenting one, so the
			// chain is walked to its end.
			while (presenter.PresentedViewController != null)
				presenter = presenter.PresentedViewController;
			// A page presented on its own gets a navigation bar with a close button.
			var navigation = item as UINavigationController ?? new DWNavigationController(item);
			var close = new UIBarButtonItem(UIBarButtonSystemItem.Done, (sender, e) =>
			{
				navigation.DismissViewController(animated, null);
				if (onClose != null)
					onClose(item, EventArgs.Empty);
			});
			// For a navigation passed in, the button goes on its root page; for a wrapped item, on
			// the item itself, which is that root.
			var top = navigation.ViewControllers.Length > 0 ? navigation.ViewControllers[0] : item;
			if (buttonLeft)
				top.NavigationItem.LeftBarButtonItem = close;
			else
				top.NavigationItem.RightBarButtonItem = close;
			presenter.PresentViewController(navigation, animated, null);
		}

		/// <summary>
		/// Puts the close button on the right.
		/// </summary>
		internal static void PresentViewControllerDW(this UIViewController c, UIViewController item, bool animated, EventHandler onClose = null)
		{
			c.PresentViewControllerDW(item, animated, false, onClose);
		}


		
		/// <summary>
		/// Replaces the top screen with the item's. For example, [Home, A] becomes [Home, item]; a
		/// lone [Home] is kept and becomes [Home, item]. The popped screen is disposed.
		/// </summary>
		static void PopAndPush(ApplicationItem item)
		{
			// The screen on top makes way for the item's screen.
			var navigation = FindNavigationController(null);
			if (navigation == null || item == null)
				return;
			var top = navigation.TopViewController;
			if (navigation.ViewControllers.Length > 1)
				PopController(top, false);
			PushViewControllerDW(navigation, item, true);
		}
		
		/// <summary>
		/// Depth-first search that adds matches to results, each parent before its children. depth
		/// counts the levels left: 0 checks only start, and 1 also checks its direct children.
		/// </summary>
		static void FindAll(ApplicationItem start, Func<ApplicationItem, bool> finder, System.Collections.Generic.List<ApplicationItem> results, int depth)
		{
			if (start == null || depth < 0)
				return;
			if (finder(start))
				results.Add(start);
			if (start.Children != null)
				foreach (var child in start.Children)
					FindAll(child, finder, results, depth - 1);
		}
		
		static void GetReferenceByServerId (Guid id, Guid sid, System.Collections.Generic.List<UIViewController> found)
		{
			
		}

		static void RefreshItemInternal(ApplicationItem item, PropertyBag updates = null)
		{
			if (item == null)
				return;
			foreach (var controller in ViewControllersOf(item.Id))
			{
				// A screen that takes changes shows the item again; one that only reloads its data reloads it.
				// A container takes updates for the children it hosts, not for its own item.
				var refreshable = controller as ISupportsRefresh;
				var live = controller is BaseSubViewController ? null : controller as ISupportsLiveUpdate;
				// With updates, a live-updating screen gets PerformUpdate. Without updates, it
				// gets PerformUpdate with an empty bag only if it cannot RefreshData. A
				// BaseSubViewController only ever gets RefreshData.
				if (live != null && (updates != null || refreshable == null))
					live.PerformUpdate(item, updates ?? new PropertyBag());
				else if (refreshable != null)
					refreshable.RefreshData();
			}
		}

		/// <summary>
		/// A child that is null or not a UIViewController pops the top screen of the page in front.
		/// </summary>
		internal static void Pop(ISupportsApplicationItem child = null, bool animated=true)
		{
			PopController(child as UIViewController, animated);
		}

		/// <summary>
		/// Takes the controller (else the top one) off its navigation stack, or closes its
		/// presentation when it is the first page of a presented navigation.
		/// </summary>
		static void PopController(UIViewController controller, bool animated)
		{
			// A given controller outside any navigation gets no fallback navigation, so only its
			// presentation can be closed.
			var navigation = controller != null ? controller.NavigationController : FindNavigationController(null);
			if (controller == null && navigation != null)
				controller = navigation.TopViewController;
			if (controller == null)
				return;
			// Index -1 (not on the stack) and 0 (the root page) both fall through to the dismiss
			// branch.
			var stack = navigation != null ? navigation.ViewControllers : new UIViewController[0];
			var index = Array.IndexOf(stack, controller);
			if (index > 0)
			{
				// The controller and everything above it leave the stack.
				foreach (var vc in navigation.PopToViewController(stack[index - 1], animated))
					DisposeOldController(vc);
				return;
			}
			// The first page of a presented navigation closes the presentation.
			var presented = navigation ?? controller;
			// A first page that is not presented, such as the app's root navigation, stays;
			// nothing happens.
			if (presented.PresentingViewController != null)
			{
				presented.DismissViewController(animated, null);
				DisposeOldController(controller);
			}
		}

		/// <summary>
		/// Null pops the top screen. Otherwise the item's newest open screen is popped along with
		/// everything above it, or a warning is logged when none is open.
		/// </summary>
		internal static void Pop(ApplicationItem child = null)
		{
			if (child == null)
			{
				Pop(null, true);
				return;
			}
			var controller = FindViewController(child.Id);
			if (controller == null)
			{
				Debug.Warning("Pop: no screen open for item '{0}'", child.Caption);
				return;
			}
			PopController(controller, true);
		}

		/// <summary>
		/// Dismisses whatever the root presents, unanimated; dismissing on the presenter also takes
		/// down the pages presented above it.
		/// </summary>
		static void ClosePresenters()
		{
			var root = AppDelegate.RootViewController;
			if (root != null && root.PresentedViewController != null)
				root.DismissViewController(false, null);
		}

		static void CloseYoutubePlayer()
		{
			 

		}

		static void DisposeOldController(UIViewController vc)
		{
			if (vc == null)
				return;
			KillViewController(vc);
		}

		/// <summary>
		/// Gathers controllers, in order, for a new navigation stack; LastItem is the one added
		/// last.
		/// </summary>
		class Placer
		{
			
			System.Collections.Generic.List<UIViewController> naviStack = new System.Collections.Generic.List<UIViewController>();
			
			public System.Collections.Generic.List<UIViewController> Stack
			{
				get
				{
					return naviStack;
				}
			}

			public UIViewController LastItem;
			
			public void NavigateStack(UIViewController vc)
			{
				if (vc == null)
					return;
				naviStack.Add(vc);
				LastItem = vc;
			}

			/// <summary>
			/// Loads each item's controller with no navigation and registers it; a null controller
			/// is neither registered nor added to the stack.
			/// </summary>
			public void NavigateStack(System.Collections.Generic.List<ApplicationItem> applicationItems)
			{
				foreach (var item in applicationItems)
				{
					var controller = item.LoadViewController(null);
					RegisterViewController(item, controller);
					NavigateStack(controller);
				}
			}
		}
		
		#endregion
		
		/// <summary>
		/// Replaces the whole stack of the navigation in front, unanimated, with the screens of the
		/// items, first item at the bottom. If no item yields a controller, the current stack is
		/// left as it is.
		/// </summary>
		internal static void ReplaceViewControllers(ApplicationItem[] items)
		{
			var navigation = FindNavigationController(null);
			if (navigation == null || items == null)
				return;
			var placer = new Placer();
			placer.NavigateStack(new System.Collections.Generic.List<ApplicationItem>(items));
			if (placer.Stack.Count > 0)
				navigation.SetViewControllers(placer.Stack.ToArray(), false);
		}

		internal static UIView LastButtonClicked
		{
			set
			{
				lastButtonClicked = value;
			}
		}
		
		/// <summary>
		/// Wraps an action so that calling Wrapped runs it through ExecuteInternal, which logs
		/// instead of throwing; it runs on the calling thread.
		/// </summary>
		internal class SafeAction
		{
			System.Action action;

			public System.Action Wrapped
			{
				private set;
				get;
			}
			
			public SafeAction(System.Action action)
			{
				// Execute reads the action only when it is called, so setting the action
				// afterwards is fine.
				Wrapped = Execute;
				this.action = action;
			}
			
			public void Execute()
			{
				if (action != null)
					ExecuteInternal(action, null);
		}
		}
		
		
		
		internal static void NavigateToDesignWidget(Guid fromItem, bool doTransition = false)
		{
			
		}
		
		/// <summary>
		/// Refreshes the item's screens, then those of all its descendants depth-first, on the main
		/// thread.
		/// </summary>
		internal static void Refresh(ApplicationItem item)
		{
			if (item == null)
				return;
			Execute(() =>
			{
				RefreshItemInternal(item);
				if (item.Children != null)
					item.Children.ForEach(RefreshChild);
			}, "Refresh");
		}
		
		public enum ViewDisposeMethode
		{
			UnwireEvents, Dispose, UnwireAndDispose
		}
		
		internal static void HideDetailView()
		{
			Execute(InternalHideDetailView, "HideDetailView");
		}
		
		internal static void ShowDetailView(Guid applicationItemId)
		{
			Execute(() => InternalShowDetailView(applicationItemId), "ShowDetailView");
		}
		
		static void InternalHideDetailView()
		{
			// The detail is the page navigated to last; the page beneath it shows again.
			var detail = FindViewController(lastDestinationOfNavigation);
			// Nothing happens when the last destination has no open screen.
			if (detail != null)
				PopController(detail, true);
		}
		
		static void InternalShowDetailView(Guid applicationItemId)
		{
			// Without a split view the detail takes the navigation: an open page of the item is gone
			// back to, else the item's page is pushed.
			NavigateTo(Guid.Empty, applicationItemId);
		}
		
		static void InternalShowDetailTransitionInDesignWidget(int transition)
		{
			
			
			
		}
		
		internal static void ShowDetailTransitionInDesignWidget(int transition)
		{
			
			
			
		}
		
		/// <summary>
		/// The first item with that Name wins. An unknown name is logged, shown to the user as a
		/// warning, and nothing is navigated.
		/// </summary>
		internal static void NavigateTo(string destination)
		{
			var item = FindItem(i => i.Name == destination);
			if (item == null)
			{
				Debug.Warning("NavigateTo: no item named '{0}'", destination);
				UserMessage.ShowWarning(@"Pelvedor", @"The page '" + destination + @"' does not exist.");
				return;
			}
			NavigateTo(item.Id);
		}


		static bool CanRefresh
		{
			get
			{
				
				return false;
			}
		}
		
		/// <summary>
		/// Starts from no particular screen, so no going back happens first.
		/// </summary>
		internal static void NavigateTo(Guid destination, bool force=true, bool forceAndRebuild=false)
		{
			NavigateTo(Guid.Empty, destination, force, forceAndRebuild);
		}

		internal static Guid LastDestinationOfNavigation
		{
			set
			{
				lastDestinationOfNavigation = value;
			}
		}
		
		/// <summary>
		/// Resolves the destination, records it, then either goes back to an open screen or pushes
		/// a new one. For example, with [Home, A, B, C] and destination A, it pops to A animated;
		/// with forceAndRebuild, a further screen of A is pushed on top instead.
		/// </summary>
		internal static void NavigateTo(Guid start, Guid destination, bool force = false, bool forceAndRebuild = false)
		{
			var item = FindItem(i => i.Id == destination);
			if (item == null)
			{
				Debug.Warning("NavigateTo: no item with id {0}", destination);
				UserMessage.ShowWarning(@"Pelvedor", @"The page to open does not exist.");
				return;
			}
			// Recorded before the navigation check, so it changes even when nothing is shown.
			LastDestinationOfNavigation = destination;
			var navigation = FindNavigationController(null);
			if (navigation == null)
				return;
			// Going back to the screen of start first, when it is on the stack.
			var startController = start == Guid.Empty ? null : FindViewController(start);
			// The start screen must be on this navigation's stack and not already on top; the pop
			// is unanimated, so only the later move is seen.
			if (startController != null && startController.NavigationController == navigation && navigation.TopViewController != startController)
				navigation.PopToViewController(startController, false);
			// A screen of the destination on the stack is gone back to, unless it must be rebuilt.
			var open = FindViewController(destination);
			// A destination screen in another navigation or a presentation does not count, nor
			// does one just popped by the step before, since it is no longer in this navigation;
			// such destinations are pushed anew.
			if (open != null && open.NavigationController == navigation && !forceAndRebuild)
			{
				if (navigation.TopViewController != open)
					navigation.PopToViewController(open, true);
				return;
			}
			PushViewControllerDW(navigation, item, true);
		}
		
		static void PerformNavigationInternal(System.Collections.Generic.List<ApplicationItem> padToPop, 
		                                      System.Collections.Generic.List<ApplicationItem> padToPush, 
		                                      ApplicationItem start, ApplicationItem destination)
		{
			// First back along the path to pop (newest first), then forward along the path to push.
			if (padToPop != null)
				for (var i = padToPop.Count - 1; i >= 0; i--)
					PopChild(padToPop[i], false);
			if (padToPush != null)
				foreach (var item in padToPush)
					PushViewControllerDW(FindNavigationController(null), item, item == destination);
			if (destination != null)
				LastDestinationOfNavigation = destination.Id;
		}
		
		/// <summary>
		/// Offers the updates to every item that has a screen registered, on the main thread.
		/// </summary>
		public static void Refresh(PropertyBag updates = null)
		{
			Execute(() => RefreshInternal(updates), "Refresh");
		}
		
		internal static void UpdateReference(ApplicationItem oldItem, ApplicationItem newItem)
		{
			if (oldItem == null || newItem == null)
				return;
			// The screens of the old item show the new one and are found under its id.
			var controllers = ViewControllersOf(oldItem.Id);
			// The screens were copied out beforehand, so removing the old entry does not lose
			// them.
			lock (openControllers)
				openControllers.Remove(oldItem.Id);
			foreach (var controller in controllers)
			{
				var widget = controller as WidgetBase;
				// Only a widget still showing the old item object is rebound; others keep what
				// they show but are still moved under the new id.
				if (widget != null && widget.ApplicationItem == oldItem)
					widget.BindApplicationItem(newItem, false);
				RegisterViewController(newItem, controller);
			}
			if (lastDestinationOfNavigation == oldItem.Id)
				LastDestinationOfNavigation = newItem.Id;
		}
		
		/// <summary>
		/// The old item is taken from its open widget, else from the application's items; a missing
		/// item on either side makes the call do nothing.
		/// </summary>
		[Obsolete("Use: UpdateReference(ApplicationItem oldItem, ApplicationItem newItem)")]
		internal static void UpdateReference(Guid idOld, Guid idNew)
		{
			var open = FindViewController(idOld) as WidgetBase;
			UpdateReference(open != null ? open.ApplicationItem : FindItem(i => i.Id == idOld), FindItem(i => i.Id == idNew));
		}
		
		/// <summary>
		/// Returns to the start: closes presentations, then pops the root navigation to its first
		/// page and kills every popped screen.
		/// </summary>
		internal static void ForceClose()
		{
			ClosePresenters();
			var navigation = AppDelegate.NavigationController;
			if (navigation != null && navigation.ViewControllers.Length > 1)
				foreach (var vc in navigation.PopToRootViewController(false))
					DisposeOldController(vc);
		}
		
		static void PerformOSLogic()
		{

		}
		
		/// <summary>
		/// A null child or an item with no open screen does nothing, without the warning Pop logs.
		/// </summary>
		static void PopChild(ApplicationItem child, bool animated)
		{
			var controller = child == null ? null : FindViewController(child.Id);
			if (controller != null)
				PopController(controller, animated);
		}


		static void RefreshInternal(PropertyBag updates=null)
		{
			// Every item with a screen open takes the updates.
			System.Collections.Generic.List<Guid> ids;
			lock (openControllers)
				ids = new System.Collections.Generic.List<Guid>(openControllers.Keys);
			foreach (var id in ids)
			{
				var open = FindViewController(id) as WidgetBase;
				// The item comes from the application, else from a widget still open for the id;
				// with neither, RefreshItemInternal returns at once.
				RefreshItemInternal(FindItem(i => i.Id == id) ?? (open != null ? open.ApplicationItem : null), updates);
			}
		}
		
		/// <summary>
		/// Refreshes the item, then recurses through all of its descendants.
		/// </summary>
		static void RefreshChild(ApplicationItem child)
		{
			RefreshItemInternal(child);
			if (child != null && child.Children != null)
				child.Children.ForEach(RefreshChild);
		}
		
		static void ExecuteInternal(Action action, object context)
		{
			try
			{
				action();
			}
			catch (Exception ex)
			{
				// Without a context, the failing action's method name labels the log entry.
				Debug.Error("UIManager: {0} failed: {1}", context ?? action.Method.Name, ex);
			}
		}
		
		static void PerformNavigation(System.Collections.Generic.List<ApplicationItem> padToPop, 
		                              System.Collections.Generic.List<ApplicationItem> padToPush, 
		                              ApplicationItem start, ApplicationItem end)
		{
			Execute(() => PerformNavigationInternal(padToPop, padToPush, start, end), "PerformNavigation");
		}

		#region webview handling
		
		static void ShutdownWebView(object webview)
		{
			
		}
		
		internal static void KillWebView(object webview)
		{
		
		}
		
		internal static void ClearWebViewCache()
		{
			
		}

		internal static void ParkWebView(WidgetBase controller, object webview)
		{
			
		}
		
		#endregion webview handling
		
		#region threading helpers

		internal static void Execute(Action action)
		{
			Execute(action, null);
		}

		/// <summary>
		/// On the main thread the action runs at once and finishes before Execute returns; from any
		/// other thread it is passed to UtilityMethods.RunOnMainThread.
		/// </summary>
		internal static void Execute(Action action, object context)
		{
			if (action == null)
				return;
			if (Foundation.NSThread.IsMain)
				ExecuteInternal(action, context);
			else
				UtilityMethods.RunOnMainThread(() => ExecuteInternal(action, context));
		}

		/// <summary>
		/// Always goes through RunOnMainThread, even when called on the main thread.
		/// </summary>
		internal static void ExecuteAsync(Action action)
		{
			if (action != null)
				UtilityMethods.RunOnMainThread(() => ExecuteInternal(action, null));
		}
		
		#endregion threading helpers

		/// <summary>
		/// The navigation controller of the page in front.
		/// </summary>
		internal static UINavigationController CurrentNavigationController
		{
			get { return FindNavigationController(null); }
		}

		/// <summary>
		/// Shows or hides the network activity spinner in the status bar.
		/// </summary>
		internal static void SpinningConnectionActivitySwitch (SpinningState state)
		{
			// Any state other than On hides the spinner.
			UIApplication.SharedApplication.NetworkActivityIndicatorVisible = state == SpinningState.On;
		}
	}
}
