/*
 * A slide-out side menu that lists the children of its ApplicationItem in a table and shows the
 * page of the chosen row beside it. LoadNodes builds a one-level tree from those children,
 * AddMenuItems turns the tree into rows on every read of items, and LoadData puts those rows in
 * the table. A tap goes through DidSelectRow to SelectRow, which picks or builds a controller and
 * hands it to the contentController setter to replace the page. Opening and closing slide the
 * page's x between 0 and menuWidth through SlideToPosition, whose completion sets IsOpen via
 * DidOpen or DidClose. ViewDidLoad must run first, since it creates menuData, the table, the bars
 * and the tree, and the static currentItem is shared by every instance and by the static
 * NavigateTo, PopChild and RefreshChild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using CoreAnimation;
using Pelvedor.Data;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
    [Widget("Menu", 15, "Zij Navigatie")]
    [Widget("Menu", 23, "Tree")]
    internal partial class FlyOutNavigationController : BaseList<TreeNode, UITableViewCell>, INoNavigationBar, IAMHostChildWidget, IAMStateFull
    {
        /// <summary>
        /// Runs once before any instance is created; CleanUp puts the padding back to this same 10.
        /// </summary>
        static FlyOutNavigationController()
        {
            Publics.FlyOutPaddingLeft = 10f;
        }

        /// <summary>
        /// Holds the controllers built for all items of one widget group, keyed by the menu row
        /// they were made for. SelectRow reuses them when an item with the same descriptor name is
        /// opened, and fills the map when a group mixes descriptor names.
        /// </summary>
        protected Dictionary<ApplicationItem, List<UIViewController>> SubViewControllers = new Dictionary<ApplicationItem, List<UIViewController>>();
        /// <summary>
        /// A deep copy of ItemToSelectOnStartup whose Identity is its Recognizer, made by
        /// LoadState. GetStatefullViewController prefers it over the startup item and over the
        /// first row.
        /// </summary>
        ApplicationItem restoreItem = null;
        /// <summary>
        /// Set by UpdateMenuWidth and, in ViewDidLoad only, raised to at least MIN_MENU_WIDTH. It
        /// is the content's x while the menu is open and also the table's width.
        /// </summary>
        nfloat menuWidth;
        UIFont font;

        internal ApplicationItem ActiveItem
        {
            set
            {
                // Matched with == against freshly built rows, so an item not shown in the menu, or
                // one held inside a pair row, is ignored.
                var selected = items.FirstOrDefault(m => m == value);
                if (selected == null)
                    return;

                // With pushNavigateTo false the row's page is loaded, but Select is not raised and
                // neither the router nor the state manager is told.
                SelectRow(selected, this.NodeToIndexPath(selected), false);
            }
        }

        ApplicationItem itemToSelectFirst;
        bool didOpeningsAnimation;
        bool autoOpenFirstItem; // if false possible to set ItemToSelectOnStartup
        /// <summary>
        /// Static, so every instance shares it. It is set true when a slide or a drag release
        /// starts and set false when SlideToPosition completes.
        /// </summary>
        static bool _disableTouches;
        UIViewController internalContentController;
        UIView navigationBar;
        UIView transparantAntiClickView;
        nint menuDepth;
        MenuLayoutData menuData;
        UIView shadowView;
        DWImageView topImage;
        UIPanGestureRecognizer panRecognizer;
        public ApplicationItem lastSelectedApplicationItem;
        NSIndexPath oldSelected;
        TreeHandler tree;
        UIButton titleButton;
        NSObject orientationObserver;
        UIColor iconColor;
        UIColor textColor;
        UIColor secondTextColor;
        UIColor highlightColor;
        UIColor highlightIconColor;
        DWImageView seperatorLine;
        /// <summary>
        /// float.MaxValue means unlocked; any smaller value is the x the content stays at while
        /// locked, and MenuLocked sets it to menuWidth.
        /// </summary>
        nfloat menuLockDistance = float.MaxValue;
        UIView recognizeView;
        /// <summary>
        /// The content's x when the current pan began; the Changed case adds the drag translation
        /// to it.
        /// </summary>
        nfloat beganX;
        UINavigationController navigationController;
        UIButton btnHome;
        UITableView table;
        TreeNode rootNode;
        /// <summary>
        /// ViewDidLoad runs these actions once against the new tree and then drops them; when there
        /// are none, it sets the start page instead if ExpandingStartPage is on.
        /// </summary>
        List<Action<TreeHandler>> scheduledActions;
        /// <summary>
        /// CleanUp disposes the controller this box holds, and drops the box only when it holds
        /// none.
        /// </summary>
        System.Runtime.CompilerServices.StrongBox<UIViewController> kvp;
        float stretching;
        UIViewController childviewcontroller;
        /// <summary>
        /// Both routers are taken from Router.Default. router4 records the last pushed item in
        /// SelectRow, and router7 reports screen tracking in DidSelectRow.
        /// </summary>
        readonly Router router4 = Router.Default;
        readonly Router router7 = Router.Default;
        /// <summary>
        /// The iPad branch of SelectRow marks controllers here with false, and
        /// RemoveWidgetsWithLoadFlag removes them again in the same call. Add throws if a
        /// controller is already in the map.
        /// </summary>
        readonly Dictionary<UIViewController, bool> WidgetsToRefresh = new Dictionary<UIViewController, bool>();

        /// <summary>
        /// The item shown in the content, app-wide, as set by NavigateTo, PopChild and RefreshChild.
        /// </summary>
        static ApplicationItem currentItem;

        /// <summary>
        /// The width of the opened menu; 0 or less uses the screen width minus 60.
        /// </summary>
        internal nfloat Distance { get; set; }

        /// <summary>
        /// The extra area beside the menu; float.MaxValue makes pages open as a full-screen popup.
        /// </summary>
        internal nfloat AreaWidth { get; set; }

        /// <summary>
        /// The width of the extra area while the menu is open and 0 while it is closed, as
        /// UpdateMenuIsOpened sets it. MultiTaskNavigate opens pages as a popup when this is
        /// float.MaxValue and the menu is unlocked.
        /// </summary>
        internal nfloat AreaWidthActual { get; set; }

        /// <summary>
        /// MultiTaskNavigate sets this to menuDepth only for the content swap, then puts the old
        /// value back.
        /// </summary>
        internal nint SlideInPosition { get; set; }

        /// <summary>
        /// The side a full-width menu background covers; null for none.
        /// </summary>
        internal FlyOutMenuSide? BackgroundArea { get; set; }

        /// <summary>
        /// When set, this overrides the layout's ShowMenuOnLoad in ViewDidLoad; null keeps the
        /// layout's value.
        /// </summary>
        internal bool? showMenuOnLoad;

        /// <summary>
        /// The top inset of the table in Setup. PreInitializeWidget sets it to 40 when icons sit on
        /// top and to 0 otherwise.
        /// </summary>
        internal nfloat MenuDepth { get; set; }

        internal nfloat MenuIconOffset { get; set; }

        internal bool VisibleMenuSelectionIndication { get; set; }

        internal bool ForceFullMenuWidth { get; set; }

        /// <summary>
        /// Whether opening an expandable node also opens its start page.
        /// </summary>
        internal bool ExpandingStartPage { get; set; }

        /// <summary>
        /// When on, SetupDatasource remembers the first row as itemToSelectFirst, which
        /// ViewDidStart opens when ItemToSelectOnStartup is null.
        /// </summary>
        internal bool SelectFirstItemOnLoad { get; set; } = true;

        internal ApplicationItem ItemToSelectOnStartup { get; set; }

        /// <summary>
        /// Raised with the item of every row opened.
        /// </summary>
        internal event EventHandler Select;

        /// <summary>
        /// Run once the content has been swapped.
        /// </summary>
        internal Action AfterTransition { get; set; }

        /// <summary>
        /// Tells whether the page of the given item is already shown in the navigation.
        /// </summary>
        internal Func<ApplicationItem, bool> SearchInNavigationController { get; set; }

        internal static bool DisableTouches
        {
            set
            {
                _disableTouches = value;
            }
        }
        float MIN_MENU_WIDTH
        {
            // Needs menuData, so it can only be read after ViewDidLoad has created it. For
            // example, on an iPad with an icon width of 40 the minimum is 280; elsewhere, with a
            // padding of 10, it is 240.
            get { return (float)(UI.Instance.IsIpad ? 320 - menuData.IconWidth : 250 - menuData.MenuIconPadding); }
        }
        float Inspring
        {
            get
            {
                // One minus stretching; for example, a stretching of 0.25 gives 0.75.
                return 1f - this.stretching;
            }
        }

        List<ApplicationItem> items
        {
            get
            {
                // Rebuilt from the tree on every read. Pair and header rows are new objects each
                // time, so they never match rows from an earlier read by reference; plain rows are
                // the tree's own items.
                return MapNodesToItems(CurrentNode).ToList();
            }
        }

        #region contentController
        UIViewController contentController
        {
            set
            {
                // A page that could not be made leaves the content as it is.
                if (value == null)
                    return;
                // The page shown before is taken out, so only one page is beside the menu.
                if (internalContentController != null && internalContentController != value)
                {
                    internalContentController.View.RemoveFromSuperview();
                    internalContentController.RemoveFromParentViewController();
                }
                // Assigned before sizing, because SetContentViewSize and SetContentView both act
                // on internalContentController.
                internalContentController = value;
                SetContentViewSize(UIScreen.MainScreen.Bounds.Size);
                // This also slides the new page to menuWidth, or to 0 during the opening
                // animation, so a newly shown page appears with the menu open.
                SetContentView(value.View);

                // Setting the page that is already shown skips the removal above, but still runs
                // these containment calls and AddSubview again.
                value.WillMoveToParentViewController(this);
                AddChildViewController(value);
                View.AddSubview(value.View);
                value.DidMoveToParentViewController(this);
            }
        }
        #endregion

        internal virtual UIViewController currentViewController
        {
            get
            {
                UIViewController result = null;

                // With a navigation controller as content, the visible page is its top controller;
                // the result is null when there is no content.
                if (internalContentController is UINavigationController)
                {
                    UINavigationController nc = internalContentController as UINavigationController;
                    result = nc.TopViewController;
                }
                else
                {
                    result = internalContentController;
                }

                return result;
            }
        }

        /// <summary>
        /// Tells LoadState whether state was already drawn for this menu, which decides between
        /// rebuilding restoreItem and using it as the startup item.
        /// </summary>
        private bool _stateFullDrawn;
        public void SetChildViewController(UIViewController vc)
        {
            childviewcontroller = vc;
        }


        /// <summary>
        /// ItemToSelectOnStartup must be set in the two branches that copy it, and value must be
        /// non-null whenever the first test fails.
        /// </summary>
        public void LoadState(Dictionary<string, object> value)
        {
            const string BRESTORE = "BRESTORE";
            if (Publics.AppMain != null)
            {
                // On the first drawing of this type, when not coming from saved state, a copy of
                // the startup item is kept and state is saved for every opened row.
                if (!Publics.AppMain.TypeProvider.IsComingFromState &&
                Publics.AppMain.TypeProvider.XStateManager.RegisterStateFullViewController(GetType()))
                {
                    _stateFullDrawn = true;
                    var br = (ApplicationItem)Publics.AppMain.XDeepCopy(ItemToSelectOnStartup);
                    br.Identity = ItemToSelectOnStartup.Recognizer;
                    restoreItem = br;
                    // Each opened row is saved under BRESTORE, with the row as the sender. Running
                    // this branch again adds another handler.
                    Select += (s, e) =>
                    {
                        Dictionary<string, object> state = new Dictionary<string, object>();
                        state.Add(BRESTORE, s);
                        Publics.AppMain.TypeProvider.XStateManager.RestoreState(GetType(), state);
                    };
                }
                else if (value.ContainsKey(BRESTORE))
                {
                    if (_stateFullDrawn)
                    {
                        var br = (ApplicationItem)Publics.AppMain.XDeepCopy(ItemToSelectOnStartup);
                        br.Identity = ItemToSelectOnStartup.Recognizer;
                        restoreItem = br;
                    }
                    else
                    {
                        _stateFullDrawn = true;
                        if (restoreItem != null)
                        {
                            ItemToSelectOnStartup = restoreItem;
                        }
                    }
                }
            }
        }

        internal static void NavigateTo(UIViewController controller, ApplicationItem item, bool animated)
        {
            // Sets currentItem before the page is loaded. When the caller has no navigation
            // controller, a new one is made and the page is loaded with a null navigation
            // controller. The page and that controller are only linked as child controllers; no
            // view is added here.
            UpdateCurrentItem(item);
            var navigationController = controller.NavigationController;
            if (navigationController != null)
                navigationController.PushViewController(item.LoadViewController(navigationController), animated);
            else
            {
                var handler = new UINavigationController();
                handler.AddChildViewController(item.LoadViewController(navigationController));
                controller.AddChildViewController(handler);
            }
        }

        /// <summary>
        /// Acts like a tap with push: it raises Select, records the item with the router and saves
        /// state.
        /// </summary>
        internal void OpenItem(ApplicationItem item)
        {
            SelectRow(item, NodeToIndexPath(item), true);
        }

        internal static void PopChild(UIViewController controller, ApplicationItem item, bool animated)
        {
            // Only acts on a FlyOutNavigationController; other controllers are ignored.
            var host = controller as FlyOutNavigationController;
            if (host == null)
                return;

            // CurrentChild is the static currentItem, so this changes that shared item in place;
            // it must not be null.
            var newItem = host.CurrentChild;
            newItem.Widget = item.Widget;
            newItem.Identity = item.Identity;
            newItem.IdentityType = IdentityType.Instance;
            UpdateCurrentItem(newItem);
            host.ChildNavigationController.PopViewController(true);
        }

        internal static void RefreshChild(UIViewController controller, ApplicationItem item)
        {
            var host = controller as FlyOutNavigationController;
            if (host == null)
                return;

            UIViewController newController = null;
            // The new page is loaded before the stack is popped to its root, then pushed without
            // animation. A null item only pops the stack and clears currentItem.
            if (item != null)
                newController = item.LoadViewController(host.ChildNavigationController);

            host.PopToParent();

            if (newController != null)
                host.ChildNavigationController.PushViewController(newController, false);

            UpdateCurrentItem(item);
        }

        UINavigationController INoNavigationBar.NavigationController
        {
            get
            {
                // null until EnsureNavigationController first runs.
                return navigationController;
            }
        }

        public void RefreshChild(ApplicationItem item)
        {
            // With an item, its row is opened as a tap. With null, navigation-controller content
            // is popped to its root and any other content is left as it is.
            if (item != null)
                SelectRow(item, NodeToIndexPath(item), true);
            else if (internalContentController != null)
            {
                if (internalContentController is UINavigationController)
                    ((UINavigationController)internalContentController).PopToRootViewController(false);
            }
        }

        public void NaviClick(object sender, EventArgs args)
        {
            // Every row with a Navigate delegate is run with null arguments, then the menu closes
            // by sliding the content to 0 over 0.4 seconds.
            foreach (var i in items)
                if (i.Navigate != null)
                    i.Navigate(null, null);

            RefreshTableView();
            SlideToPosition(internalContentController.View, 0, 0.4);
        }

        void AddMenuItems(TreeNode node, List<ApplicationItem> list, int depth)
        {
            // Appends rows for the children of node in their order. Leaf children of a Normal node
            // become rows, children of a Multitask node are recursed into, and other node types
            // add nothing.
            for (var i = 0; i < node.Count; i++)
            {
                switch (node.NodeType)
                {
                    case NodeType.Normal:
                        // don't add the navigation item
                        if (node[i].Title == Const.navigationMenuTitle)
                            break;

                        // Only leaf children become rows; a Normal child that has children of its
                        // own is skipped, not recursed into. A leaf without items still adds a
                        // null row.
                        if (node[i].Count == 0)
                        {
                            ApplicationItem addItem = null;
                            // With icons on the right, the row pairs the child's first item with
                            // the selection marker item, chosen by device type.
                            if (menuData.PositionIcon == MenuLayoutData.ICONPOS_RIGHT)
                            {
                                var temp = new TwoLineItemPair(null, null);
                                temp.FirstItem = node[i].Items.FirstOrDefault();
                                temp.SecondItem = UI.Instance.IsIpad ? ApplicationItem.SelectedListItem : ApplicationItem.SelectedListItemNoIconTablet;
                                addItem = temp;
                            }
                            else
                            {
                                addItem = node[i].Items.FirstOrDefault();
                            }
                            if (addItem != null)
                            {
                                // The colours are set on the row object itself, so for a pair row
                                // they go on the pair and not on its items.
                                var appItemnterface = (TreeNode)addItem;

                                // if someone is using menucolorpanel as it says in 'the manual'
                                // onlly change this if not set to transparant
                                if (!UIColor.Clear.Equals(menuData.HighlightColor))
                                {
                                    appItemnterface.HighlightColor = menuData.HighlightColor;
                                }

                                appItemnterface.HighlightIconColor = menuData.HighlightIconColor;
                                appItemnterface.StaticHighlightColor = menuData.StaticHighlightColor;
                            }
                            list.Add(addItem);
                        }
                        break;
                    case NodeType.Multitask:
                        // With more than one child, each child gets a header row titled after it,
                        // unless node.Child of the last row is that child. With a single child,
                        // the code recurses into it directly.
                        if (node.Count > 1)
                        {
                            int depth2 = 1;

                            if (list.Count < 1 || node[i] != node.Child(list.Last()))
                            {
                                var twoNode = new TwoLineItemPair(new ApplicationItem { Caption = node[i].Title }, null);
                                twoNode.HighLightColor = menuData.HighlightColor;
                                twoNode.HighlightIconColor = menuData.HighlightIconColor;
                                // depth2 is 1 here on every pass, so the header goes one place
                                // before the end. For example, with 3 rows it is inserted at index
                                // 2, ahead of the last row.
                                list.Insert(list.Count - depth2, twoNode);
                                depth2++;
                            }

                            // A collapsed child keeps its header, but its own rows are left out.
                            if (!node[i].IsExpanded)
                                continue;
                        }

                        AddMenuItems(node[i], list, depth + 1);
                        break;
                }
            }
        }

        bool IsTreeMenuWithChildren
        {
            get
            {
                return tree != null && tree.MenuType == TreeMenuType.HamburgerTreeMenu;
            }
        }
        public void CallDelayedViewDidStart()
        {
            // The analytics task is started but not awaited, and ViewDidStart is queued on the
            // main thread, so the order of the two is not fixed.
            var result = Task.Factory.StartNew(() => ViewDidStartAsync());
            InvokeOnMainThread(() => ViewDidStart());
        }

        protected override void ViewDidStart()
        {
            // Chooses and shows the first page. currentItem must be set (LoadNodes sets it),
            // because its title names the saved state. With saved state for this type, the stored
            // item is shown; with saved state for that title, the node found by the saved value is
            // shown; otherwise the startup item or the first row is shown.
            const string Mount_PostFix = "Mount";
            string title;
            if (currentItem.Title != null)
            {
                // Uses the localized title when L.S has one and the raw title otherwise; it keys
                // the state entries below.
                title = L.S[currentItem.Title] ?? currentItem.Title;
            }
            else
            {
                title = "";
            }
            if (items.Count > 0)
            {
                if (Publics.AppMain.TypeProvider.IsComingFromState &&
                Publics.AppMain.TypeProvider.XStateManager.ViewControllerHasState(GetType()))
                {
                    SetNavigationItemInView(currentItem);
                    contentController = GetStatefullViewController();
                }
                else // This was the default if above statement returns false
                {
                    // This local hides the static currentItem, so the page picked here does not
                    // change CurrentChild. The static field is used again after this block.
                    ApplicationItem currentItem = null;

                    if (Publics.AppMain.TypeProvider.IsComingFromState &&
                    Publics.AppMain.TypeProvider.XStateManager.HasState(title))
                    {
                        currentItem = (ApplicationItem)Publics.AppMain.XDeepCopy(CurrentNode[Publics.AppMain.TypeProvider.XStateManager.GetState(title)].Items.FirstOrDefault());
                        SetNavigationItemInView(currentItem);
                        contentController = currentItem.LoadViewController(navigationController);
                    }
                    else
                    {
                        if (ItemToSelectOnStartup != null)
                        {
                            // A startup item that is not among the rows leaves itemToSelectFirst
                            // null, so the first row is used instead.
                            itemToSelectFirst = SearchItem(ItemToSelectOnStartup);
                        }
                        currentItem = itemToSelectFirst ?? items[0];

                        SetNavigationItemInView(currentItem);


                        // Registers this menu under the title plus Mount, with a callback that
                        // changes nothing.
                        if (Publics.AppMain.TypeProvider.IsComingFromState)
                        {
                            var state = new Dictionary<string, object>();
                            state.Add(Mount_PostFix, this);
                            bool exists = Publics.AppMain.TypeProvider.XStateManager.StatefullExists(title + Mount_PostFix);
                            Publics.AppMain.TypeProvider.XStateManager.ApplicationState(exists, title + Mount_PostFix, (StateFullItem item, Dictionary<string, object> dict) =>
                            {
                                NOPFunc();
                                return item;
                            }, state);
                        }

                        // When the items in the chosen item's widget group do not all share its
                        // descriptor name, the group is shown either through the configured
                        // submenu widget or as one controller per item. In the second case the
                        // controllers are kept under the first row and the first one is shown.
                        string ctrlDescriptorPropertyname = ApplicationItem.GetCtrlDescriptorPropertyname(currentItem);
                        var appItems = CurrentNode[currentItem.Widget].Items;
                        if (appItems.Any(x => ApplicationItem.GetCtrlDescriptorPropertyname(x) != ctrlDescriptorPropertyname))
                        {
                            if (tree.SubMenuMoveToConfigured)
                            {
                                var vc = tree.LoadSubMenuMoveToWidget(currentItem.Widget);
                                contentController = vc;
                            }
                            else
                            {
                                var vcs = new List<UIViewController>();
                                foreach (var item in appItems)
                                {
                                    var itemWidget = item.LoadViewController(navigationController);
                                    vcs.Add(itemWidget);
                                }
                                // Add throws if the first row already has an entry.
                                SubViewControllers.Add(items[0], vcs);
                                contentController = vcs[0];
                            }
                        }
                        else
                        {
                            contentController = currentItem.LoadViewController(navigationController);
                        }
                    }

                    // With content and saved state, the content's own state is registered under
                    // the same key and restored by the callback. RecourceLoaded decides which
                    // state call is used.
                    if (internalContentController != null && Publics.AppMain.TypeProvider.IsComingFromState)
                    {
                        if (!Publics.AppMain.TypeProvider.XStateManager.RecourceLoaded)
                        {
                            var state = new Dictionary<string, object>();
                            state.Add(Mount_PostFix, internalContentController);
                            bool exists = Publics.AppMain.TypeProvider.XStateManager.ViewControllerExists(internalContentController, title + Mount_PostFix);
                            Publics.AppMain.TypeProvider.XStateManager.ApplicationState(exists, internalContentController, title + Mount_PostFix, (UIViewController item, Dictionary<string, object> dict) =>
                            {
                                if (Publics.AppMain.TypeProvider.IsComingFromState)
                                {
                                    Publics.AppMain.TypeProvider.XStateManager.RestoreViewControllerState(internalContentController);
                                }
                                return item;
                            }, state);
                        }
                        else
                        {
                            var state = new Dictionary<string, object>();
                            state.Add(Mount_PostFix, internalContentController);
                            bool exists = Publics.AppMain.TypeProvider.XStateManager.ViewControllerExists(internalContentController, title + Mount_PostFix);
                            Publics.AppMain.TypeProvider.XStateManager.RecouseApplicationState(exists, internalContentController, title + Mount_PostFix, (UIViewController item, Dictionary<string, object> dict) =>
                            {
                                Publics.AppMain.TypeProvider.XStateManager.RestoreViewControllerState(internalContentController);
                                return item;
                            }, state);
                        }
                    }
                }
            }
            else
            {
                AMLog.Error(GetType() + ".ViewDidStart", "Menu has no items.");
            }

            // onlly change this if not set to transparant
            if (!UIColor.Clear.Equals(menuData.StaticHighlightColor))
            {
                // Runs on the static currentItem whichever path was taken, including when the menu
                // has no rows.
                currentItem.StaticHighlightColor = menuData.StaticHighlightColor;
            }
        }

        void UpdateMenuWidth()
        {
            // get the proper menu width based on screen orientation

            menuWidth = Distance > 0 ? Distance : UI.Instance.ScreenWidth - 60; // HardCoded Fallback

            if (ForceFullMenuWidth)
                menuWidth = UI.Instance.ScreenWidth - (UI.Instance.IsLiquid ? 0 : 10);
            else if (BackgroundArea != null)
            {
                if (BackgroundArea == FlyOutMenuSide.Left)
                {
                    if (UI.Instance.IsLiquid)
                        menuWidth = UI.Instance.ScreenWidth;
                    else
                        menuWidth = UI.Instance.ScreenWidth - 10;
                }
                else if (BackgroundArea == FlyOutMenuSide.Right)
                {
                    if (UI.Instance.IsLiquid)
                        menuWidth = UI.Instance.ScreenWidth;
                    else
                        menuWidth = UI.Instance.ScreenWidth - 10;
                }
            }
        }

        public override void ViewDidLoad()
        {
            // The order matters. The width is computed before menuData exists, then raised to
            // MIN_MENU_WIDTH, which reads menuData. Setup needs the final width for the table
            // frame, and SetupDatasource needs the table to show the rows.
            UpdateMenuWidth();

            menuData = new MenuLayoutData(this);
            this.font = menuData.Font;
            var ICON_OFFSET = menuData.IconWidth;
            var padding = menuData.MenuIconPadding;

            // For example, 315 on a phone stays 315 against a minimum of 240, while a width of 200
            // would be raised to 240.
            menuWidth = (nfloat)Math.Max(menuWidth, MIN_MENU_WIDTH);
            var d = UIScreen.MainScreen.Bounds;
            Setup();
            table.BackgroundColor = UIColor.Clear;
            View.BackgroundColor = AppColors.Current.WindowBackgroundColor.ToNative();
            // A 66-point bar that is only on screen while the menu is closed. DidOpen removes it
            // and DidClose puts it back, in both cases only when ShowMenuOnLoad is on, as here.
            this.navigationBar = new UIView(new CGRect(0, 0, UIScreen.MainScreen.Bounds.Width, 66));
            this.navigationBar.BackgroundColor = AppColors.Current.WindowBackgroundColor.ToNative();
            // The bar holds the separator, the title button and the home button, in that order.
            this.seperatorLine = new DWImageView { Frame = new CGRect(0, 65, d.Width, 1) };
            this.navigationBar.AddSubview(this.seperatorLine);
            this.titleButton = new UIButton(new CGRect(0, 0, d.Width, 64));
            this.btnHome = new UIButton(new CGRect(0, 0, 64, 64));
            this.btnHome.TouchUpInside += (s, e) => ToggleMenu();
            // Adds the title and home buttons after the separator, so the home button is the bar's
            // subview at index 2, which DidSelectRow reads.
            UpdateHomeButton();
            // The bar button of the screen hosting the menu opens and closes it.
            NavigationItem.LeftBarButtonItem = new UIBarButtonItem(UIImage.FromBundle("Icons/Hamburger"), UIBarButtonItemStyle.Plain, (s, e) => ToggleMenu());

            if (showMenuOnLoad != null)
                menuData.ShowMenuOnLoad = (bool)showMenuOnLoad;

            if (menuData.ShowMenuOnLoad)
            {
                View.Add(this.navigationBar);
                View.BringSubviewToFront(this.navigationBar);
            }

            // A full-screen black layer; PreInitializeWidget may give it the configured shadow
            // colour.
            this.shadowView = new UIView(new CGRect(0, 0, d.Width, d.Height));
            shadowView.BackgroundColor = UIColor.Black;
            View.Add(this.shadowView);

            // Covers the part of the screen not taken by the menu and stays hidden until the menu
            // opens. A tap on it toggles the menu, and a drag moves the content.
            this.transparantAntiClickView = new UIView(new CGRect(0, 0, d.Width - menuWidth, d.Height));
            this.transparantAntiClickView.UserInteractionEnabled = true;
            this.transparantAntiClickView.BackgroundColor = UIColor.Clear;
            this.transparantAntiClickView.AddGestureRecognizer(new UITapGestureRecognizer(TapAction));
            this.transparantAntiClickView.AddGestureRecognizer(new UIPanGestureRecognizer(PanAction));
            this.transparantAntiClickView.Hidden = true;

            // The icon width when icons sit on top, else 0; ShowMenu opens at x 0 when this
            // exceeds menuWidth.
            menuDepth = (nint)(menuData.PositionIcon == MenuLayoutData.ICONPOS_TOP ? ICON_OFFSET : 0);

            topImage = new DWImageView()
            {
                Id = menuData.BackgroundImageId,
                AutoresizingMask = UIViewAutoresizing.FlexibleBottomMargin | UIViewAutoresizing.FlexibleWidth,
            };
            // Index 0 puts the background image behind every other subview.
            View.InsertSubview(topImage, 0);
            topImage.Hidden = false;
            topImage.FadeIn(0.5f);

            // CancelsTouchesInView false lets the table and the page still receive the touches of
            // a drag.
            panRecognizer = new UIPanGestureRecognizer
            {
                Delegate = new PanRecognizerDelegate(),
                CancelsTouchesInView = false
            };

            panRecognizer.AddTarget(PanAction);
            View.AddGestureRecognizer(panRecognizer);

            // SetupDatasource makes a TreeHandler and loads the rows. The next lines replace that
            // handler, so only the new one carries the select handler.
            SetupDatasource();

            // Captured by the handler below and reset to false after each selection.
            bool navigateFirst = false;

            tree = new TreeHandler();
            // Handles a node picked in the tree. The matching row is looked up by recognizer and
            // title, searching both items of any pair row, and row 0 is used when none matches.
            tree.OnNodeSelect += (TreeNode item) =>
            {
                oldSelected = null;
                var selected = items.SelectMany(x => {
                    var twolineItem = x as TwoLineItemPair;
                    if (twolineItem != null)
                        return new ApplicationItem[] { twolineItem.FirstItem, twolineItem.SecondItem };
                    return new ApplicationItem[] { x };
                }).FirstOrDefault(m => m != null && m.Recognizer == item.Recognizer && m.Title == item.Title);
                var index = selected == null ? NSIndexPath.FromRowSection(0, 0) : NodeToIndexPath(selected);

                // Navigation nodes open through the navigation controller. DidSelectRow with nulls
                // then only refreshes the rows and checks the home button's title, returning
                // before any tracking.
                if (item.NodeType == NodeType.Navigation)
                {
                    MultiTaskNavigate(selected);
                    AfterTransition = () => SetNavigationItemInView(item as ApplicationItem);
                    DidSelectRow(null, null);
                    return;
                }
                // URL pages, and rows that open a web view with iOSinside handling, go to
                // DidSelectRow with the found row's index.
                if (item.NodeType == NodeType.URLPage || (selected != null && selected.OpenType == OpenType.Webview &&
                    selected.URLHandlingMethod == "iOSinside"))
                {
                    var webViewItem = item as WebViewItem;
                    if (webViewItem != null)
                        WebViewFlag.InjectFlagToURL(webViewItem);
                    DidSelectRow(item, index);
                    return;
                }
                // Other node types set the bar title. For pair nodes or nodes without items, they
                // also rebuild the rows without reloading the table and apply the row's lock
                // setting.
                if (item.NodeType != NodeType.Normal && item.NodeType != NodeType.NormalNoWidget)
                {
                    var twoLineNode = item as TwoLineItemPair;
                    SetNodeTitleAndIcon(item, selected);
                    if (twoLineNode != null || (item.Items == null || item.Items.Count == 0))
                    {
                        // reload menu
                        LoadNodes(false);

                        if (selected != null)
                            MenuLocked(selected, index);
                    }

                    // There is no need to refresh the table view by loading the nodes since landing page will be loaded as usual.
                    if (item.NodeType == NodeType.ExpandableNode && item.IsExpanded && !navigateFirst && ExpandingStartPage && ItemToSelectOnStartup == null)
                    {
                        DidSelectRow(item, index);
                    }
                }
                else if (item.NodeType == NodeType.NormalNoWidget)
                {

                }
                else if (selected != null)
                {
                    // A Normal node with a matching row is opened as a tap with push.
                    SelectRow(selected, index, true);
                }
                navigateFirst = false;

            };

            if (scheduledActions != null && scheduledActions.Any())
            {
                scheduledActions.ForEach(action => action(this.tree));
                scheduledActions.Clear();
                scheduledActions = null;
            }
            else if (ExpandingStartPage)
            {
                // Nodes holds only the root, so the start page is the root's title.
                var startPageNode = Nodes.FirstOrDefault(m => m == CurrentNode);
                if (startPageNode != null)
                    tree.SetStartPage(startPageNode.Title);
            }

            // Keeps the shadow and the tap area sized to the screen after the device turns.
            this.orientationObserver = Foundation.NSNotificationCenter.DefaultCenter.AddObserver(UIDevice.OrientationDidChangeNotification, OrientationObserver);
        }

        bool MenuIsLocked
        {
            get
            {
                // The menu counts as locked whenever a lock distance below float.MaxValue is set.
                return menuLockDistance < float.MaxValue;
            }
        }
        void SetMenuIsLocked(nfloat distance)
        {
            // Changing the distance also rearranges the pan recognizers to match.
            menuLockDistance = distance;
            UpdateMenuLockedState();
        }
        void UpdateMenuLockedState()
        {
            // When locked, any other pan recognizers on the recognize view are removed, and if
            // there were some, nothing else happens. Otherwise panRecognizer is added to
            // recognizeView or, when that is null, to the root view while locked and to this view
            // while unlocked.
            if (MenuIsLocked)
            {
                UIView recognizeView = this.recognizeView ?? View;

                UIPanGestureRecognizer[] bgRecognizers = recognizeView.GestureRecognizers.Where((arg) =>
                    arg is UIPanGestureRecognizer && arg != panRecognizer
                ).Cast<UIPanGestureRecognizer>().ToArray();

                if (bgRecognizers.Length > 0)
                {
                    foreach (UIPanGestureRecognizer bgRecognizer in bgRecognizers)
                        recognizeView.RemoveGestureRecognizer(bgRecognizer);

                    return;
                }
            }

            UIView targetView = this.recognizeView ?? (MenuIsLocked ? UI.Instance.XRootView : View);
            targetView.AddGestureRecognizer(panRecognizer);
        }

        public override void WillRotate(UIInterfaceOrientation toInterfaceOrientation, double duration)
        {
            // The current background view is hidden, and a new one holding the same image is made
            // but not added to any view, so later calls on topImage act on that new view.
            var backgroundImage = topImage.Image;
            topImage.Hidden = true;
            View.BackgroundColor = UIColor.White;
            topImage = new DWImageView()
            {
                Image = backgroundImage
            };
        }

        public override void DidRotateWhileAway(UIInterfaceOrientation fromInterfaceOrientation)
        {
            // Reloads the rows, then reselects the remembered item through ActiveItem, which
            // ignores it if it is no longer a row.
            ApplicationItem temp = lastSelectedApplicationItem;
            LoadData();
            ActiveItem = temp;
        }

        public override void DidRotate(UIInterfaceOrientation fromInterfaceOrientation)
        {
            // Recomputes the width, resizes and re-slides the current page, and updates the area
            // width. When the menu is closed, ShowMenu followed by HideMenu returns the content to
            // its closed place.
            UpdateMenuWidth();

            if (internalContentController != null)
            {
                SetContentViewSize(internalContentController.View.Frame.Size);
                SetContentView(internalContentController.View);
            }

            UpdateMenuIsOpened(IsOpen, AreaWidth);

            if (!IsOpen)
            {
                ShowMenu();
                HideMenu();
            }
        }

        /// <summary>
        /// While true, new pages are placed and slid at x 0 instead of menuWidth.
        /// DoOpeningsAnimationIfNeeded sets it until the first row has been opened.
        /// </summary>
        bool openingsAnimation;
        void SetContentViewSize(CGSize size)
        {
            // In landscape the size's width and height are swapped, so 375 by 667 becomes 667 wide
            // and 375 high; portrait keeps the size as given. Nothing happens without content.
            nfloat x = openingsAnimation ? 0 : menuWidth;
            nfloat choosenFrameHeight;
            if (UI.Instance.IsLandscape)
            {
                choosenFrameHeight = size.Width;
                size.Width = size.Height;
            }
            else
            {
                choosenFrameHeight = size.Height;
            }
            size.Height = choosenFrameHeight;
            if (internalContentController != null)
                internalContentController.View.Frame = new CGRect(x, 0, size.Width, size.Height);
        }

        void SetContentView(UIView view)
        {
            // Running animations are cleared first, so the slide below starts from the current
            // frame.
            view.Layer.RemoveAllAnimations();
            view.Layer.ShadowColor = UIColor.Black.CGColor;
            // Casts a shadow to the left, toward the menu. Its path is taken from the current
            // bounds, so it keeps that size until this method runs again.
            CGSize shadowSize = new CGSize(-15, 0);
            view.Layer.ShadowOffset = shadowSize;
            view.Layer.ShadowRadius = 5;
            view.Layer.ShadowOpacity = 0.5f;
            view.Layer.ShadowPath = UIBezierPath.FromRect(view.Bounds).CGPath;
            view.ClipsToBounds = false;
            // The tap area is shown only while the page view is hidden.
            transparantAntiClickView.Hidden = !view.Hidden;

            // Requires content to be set, even though the view is passed in.
            internalContentController.View.Opaque = true;

            SlideToPosition(view, openingsAnimation ? 0 : menuWidth, 0.4);
        }

        void TapAction()
        {
            // if drag is still busy, stop it!
            UIView.SetAnimationsEnabled(true);
            View.Layer.RemoveAllAnimations();
            internalContentController.View.Layer.RemoveAllAnimations();
            // we need to remove all animations, because slide to position will not always stop it...
            var wasOpen = IsOpen;
            if (wasOpen)
            {
                HideMenu();
            }
            else
            {
                ShowMenu();
            }
        }

        void PanAction()
        {
            // Drags are ignored while the menu is locked and in landscape.
            if (MenuIsLocked)
                return;

            if (UI.Instance.IsLandscape)
                return;

            switch (panRecognizer.State)
            {
                case UIGestureRecognizerState.Began:
                    {
                        beganX = internalContentController.View.Frame.X;

                        break;
                    }
                case UIGestureRecognizerState.Changed:
                    {
                        // diff is the content's x where the drag began, so the frame x below is that
                        // x moved by the drag's translation.
                        nfloat diff = beganX;

                        // The content follows the finger only while its new x stays below
                        // menuWidth. For example, with beganX 0 and menuWidth 315, a drag of 120
                        // moves it to 120, while a drag of 400 leaves it where it is; x may also
                        // go below 0.
                        if (panRecognizer.TranslationInView(View).X + diff < menuWidth)
                        {
                            UIView.BeginAnimations("SoftSlide");
                            UIView.SetAnimationDuration(0.06);
                            internalContentController.View.Frame = new CGRect(MenuIsLocked ? menuLockDistance : (panRecognizer.TranslationInView(View).X + diff), 0, internalContentController.View.Frame.Width, internalContentController.View.Frame.Height);

                            UIView.CommitAnimations();
                        }
                        break;
                    }

                case UIGestureRecognizerState.Ended:
                case UIGestureRecognizerState.Cancelled:
                    {
                        // Touches stay disabled until the slide below completes.
                        _disableTouches = true;
                        double velocityX = panRecognizer.VelocityInView(View).X;

                        // A slow release under 100 points per second toggles the menu. A faster
                        // one slides to closed when moving left and to open when moving right, at
                        // 700 points per second; for example, 115 points to go takes about 0.16
                        // seconds.
                        if (Math.Abs(velocityX) < 100)
                        {
                            ToggleMenu();
                            break;
                        }

                        SlideToPosition(internalContentController.View, velocityX < 0 ? 0 : menuWidth, speed: 700);
                        break;
                    }
            }
        }

        public void SlideToPosition(UIView view, nfloat locationX, double speed, bool easaIn = false)
        {
            var frame = view.Frame;
            // A speed above 1 means points per second; anything else is the duration in seconds.
            // For example, 0.4 gives 0.4 seconds, and 700 over 350 points gives 0.5 seconds.
            double duration = speed > 1 ? Math.Abs((double)(frame.X - locationX)) / speed : speed;
            frame.X = locationX;
            UIView.Animate(duration, 0, easaIn ? UIViewAnimationOptions.CurveEaseIn : UIViewAnimationOptions.CurveEaseOut, () =>
            {
                view.Frame = frame;
            }, () =>
            {
                _disableTouches = false;
                // Any x above 0, including a lock distance, counts as opened.
                if (locationX > 0)
                    DidOpen();
                else
                    DidClose();
            });
        }

        public void DidOpen()
        {
            // Sets IsOpen once the opening slide ends, removes the bar, enables the tap area and
            // opens an overlay drawer page.
            IsOpen = true;
            navigationBar.RemoveFromSuperview();
            transparantAntiClickView.Hidden = false;
            if (currentViewController is OverlayDrawer)
                ((OverlayDrawer)currentViewController).Toggle(true);
        }

        public void DidClose()
        {
            IsOpen = false;
            transparantAntiClickView.Hidden = true;
            // The bar comes back only when ShowMenuOnLoad is on, matching ViewDidLoad.
            if (menuData.ShowMenuOnLoad)
            {
                View.InsertSubview(navigationBar, 7);
                View.BringSubviewToFront(this.navigationBar);
            }
            if (currentViewController is OverlayDrawer)
                ((OverlayDrawer)currentViewController).Toggle(false);
        }

        internal override void CleanUp()
        {
            // Tears the menu down for good. The content, views and recognizer are removed and
            // disposed, the shared currentItem is cleared for every user, and the controller
            // disposes itself last, so this must run only once, at the end of the instance's use.
            base.CleanUp();
            if (oldSelected != null)
            {
                DeselectItem(oldSelected);
            }

            if (internalContentController != null)
            {
                internalContentController.View.RemoveFromSuperview();
                internalContentController.RemoveFromParentViewController();
                internalContentController = null;
            }
            btnHome = null;
            topImage.RemoveFromSuperview();
            topImage = null;

            View.RemoveGestureRecognizer(panRecognizer);
            panRecognizer.Dispose();
            panRecognizer = null;

            transparantAntiClickView.RemoveFromSuperview();
            transparantAntiClickView.Dispose();
            transparantAntiClickView = null;
            recognizeView = null;
            navigationBar.RemoveFromSuperview();
            navigationBar.Dispose();
            navigationBar = null;
            titleButton.RemoveFromSuperview();
            titleButton.Dispose();
            titleButton = null;
            seperatorLine.RemoveFromSuperview();
            seperatorLine.Dispose();
            seperatorLine = null;
            shadowView.RemoveFromSuperview();
            shadowView.Dispose();
            shadowView = null;

            tree = null;
            currentItem = null;
            if (itemToSelectFirst != null)
            {
                itemToSelectFirst.Dispose();
            }
            itemToSelectFirst = null;

            if (kvp != null)
            {
                // A box with a value has that value disposed but is kept; a box without one is
                // dropped.
                if (kvp.Value != null)
                {
                    kvp.Value.Dispose();
                }
                else
                {
                    kvp = null;
                }
            }
            // Restores the value set by the static constructor.
            Publics.FlyOutPaddingLeft = 10f;

            menuData = null;
            ((BaseMessage)Publics.AppMain.Messages).TransitionChanged -= OnAccDwTextChanged;
            Dispose();
        }

        internal override void DrawCell(TreeNode node, UITableViewCell cell, NSIndexPath index)
        {
            // Labels that are not hidden from accessibility are announced as buttons.
            if (!cell.TextLabel.AccessibilityElementsHidden)
                cell.TextLabel.AccessibilityTraits = UIAccessibilityTrait.Button;

            if (node is IColorTreeNode)
            {
                // Colour nodes get white whether or not they have a recognizer.
                UIColor clr = UIColor.White;
                if (node.Recognizer != null)
                {
                    clr = UIColor.White;
                }
                ((IColorTreeNode)node).Color = clr;
            }

            CustomAppearanceHook.DrawCell(node, cell, index);
        }

        void RefreshTableView()
        {
            // Pair rows set their navigation. Every other row has Navigate called with nulls and
            // without a null check, so each such row needs a Navigate delegate here.
            foreach (var item in items)
            {
                if (item is TwoLineItemPair)
                {
                    (item as TwoLineItemPair).SetNavigation();
                }
                else
                    item.Navigate(null, null);
            }
        }

        internal override void DidSelectRow(TreeNode item, NSIndexPath index)
        {
            // The value to track: a web item's URL, an application item's recognizer, or null.
            string temp = null;

            if (item != null)
                temp = ((item as WebViewItem) != null) ? ((item as WebViewItem) != null ? (item as WebViewItem).URL : null) : ((item as ApplicationItem) != null ? (item as ApplicationItem).Recognizer : null);

            // Opening webview that uses other URL;
            RefreshTableView();
            // Reads as (item set and a URL page) or a NavigateItem, since && binds tighter than
            // ||.
            if (item != null && item.NodeType == NodeType.URLPage || (item as NavigateItem) != null)
            {
                // This kinda sucks, but it works we use the ApplicationMain recognizer to seperate it from the browsing top
                if (item is WebViewItem)
                {
                    var webItem = (WebViewItem)item;
                    if (webItem.AttachToUrl == null)
                    {
                        // Unattached web pages whose URL asks for it take the identity of the
                        // menu's root node as their recognizer.
                        if (AREQueryString.UseAppMainIndentifier(webItem.URL))
                        {
                            webItem.Recognizer = CurrentNode.Identity;
                            webItem.RecognizerType = CurrentNode.IdentityType;
                        }
                    }

                    if (webItem.VisitUrlAction != null || webItem.ExitUrlAction != null)
                        WebViewFlag.InjectFlagToURL(webItem);
                }

                // Web and navigate pages open through the navigation controller. SelectRow with
                // nulls then clears the row selection, hides the background image and loads
                // nothing.
                MultiTaskNavigate(item as ApplicationItem);
                AfterTransition = () => SetNavigationItemInView(item as ApplicationItem);
                SelectRow(null, null, false);
                SetChildViewController(internalContentController);
                Publics.FlyOutScroll = false;
            }
            else if (item != null && item.NodeType != NodeType.NormalNoWidget)
            {
                DelayedActions.ManuallyCleanUpCurrentDelegate();

                // Only a node without children is opened. selected is null when the node is not
                // itself a row, and SelectRow then only marks the row at index.
                var selected = items.FirstOrDefault(m => m == item);

                if (item.Count == 0)
                {
                    SelectRow(selected, index, true);
                }
            }

            // Subview 2 is the home button, added after the separator and the title button; its
            // title is the one SetNavigationItemInView last set.
            if (((UIButton)navigationBar.Subviews[2]).Title(UIControlState.Normal) == AMLocale.Custom_Menu)
            {
                LocaleCoupler.LocaleSelect = true;
            }

            // Without an index, as on the tree handler's navigation path, there is nothing to
            // track.
            if (index == null)
                return;

            router7.ScreenTracking(Publics.AppMain, index.Row, temp);
            Messages theMessages = (Messages)Publics.AppMain.Messages;
            theMessages.dwAccessibilityCaptionText.PublishEvent(index.Row.ToString());
            theMessages.ClickState.PublishEvent(index.Row);
        }

        void SelectRow(ApplicationItem item, NSIndexPath index, bool pushNavigateTo)
        {
            // Only opened rows, not reselections, are recorded with the router.
            if (pushNavigateTo && item != null && ApplicationMain.RouterEnabled)
            {
                router4.UpdateLastItem(item);
            }

            // The background image stays visible only for an item that does not show on content.
            topImage.Hidden = item == null || item.ShowOnContent;
            SetNavigationItemInView(item);
            lastSelectedApplicationItem = item;

            // Any other row index, or a null index, clears the old selection instead.
            if (index != null && index.Row < items.Count)
            {
                var itemAtIndex = items[(int)index.Row];
                if (item != null)
                    itemAtIndex.Selected = item;

                MenuLocked(lastSelectedApplicationItem, index);
                MarkSelected(itemAtIndex);
            }
            else if (oldSelected != null)
            {
                DeselectItem(oldSelected);
                oldSelected = null;
            }

            var webItem = item as WebViewItem;
            // Web items attached to a URL, when a toolbar responder exists, load into that
            // toolbar's view and stop here, before Select is raised.
            if (webItem != null && !string.IsNullOrEmpty(webItem.AttachToUrl) && AREToolBar.getResponder() != null)
            {
                CoupledScroller.Set(AREToolBar.getCWVRef().Content);
                AREToolBar.getResponder().Load();
                return;
            }

            if (item == null)
                return;

            // Only an opened row raises Select, saves state and may build or reuse a controller; a
            // reselection just loads the page of a known row.
            if (pushNavigateTo)
            {
                Select?.Invoke(item, EventArgs.Empty);
                const string ControllParam_WidgetPostFix = "_Widget";
                if (Publics.AppMain.TypeProvider.IsComingFromState)
                {
                    string title;
                    if (item.Title != null)
                    {
                        title = L.S[item.Title] ?? item.Title;
                    }
                    else
                    {
                        title = "";
                    }
                    var state = new Dictionary<string, object>();
                    state.Add(ControllParam_WidgetPostFix, item);
                    bool exists = Publics.AppMain.TypeProvider.XStateManager.StatefullExists(title + ControllParam_WidgetPostFix);
                    Publics.AppMain.TypeProvider.XStateManager.ApplicationState(exists, title + ControllParam_WidgetPostFix, (ApplicationItem t, Dictionary<string, object> dict) =>
                    {
                        NOPFunc();
                        return t;
                    }, state);
                }

                // Looks for a kept controller group with the same descriptor name; the group is
                // reused when the item's recognizer contains the group key's recognizer.
                string ctrlDescriptorPropertyname = ApplicationItem.GetCtrlDescriptorPropertyname(item);
                var viewController = this.SubViewControllers.Keys.FirstOrDefault(
                    x => ApplicationItem.GetCtrlDescriptorPropertyname(x) == ctrlDescriptorPropertyname);
                if (viewController != null && item.Recognizer.Contains(viewController.Recognizer))
                {
                    // make sure this is a page in the same transaction!
                    var array = this.SubViewControllers[viewController].ToArray();
                    // Picks the controller whose widget item has exactly the item's recognizer.
                    var vc = array.FirstOrDefault(x => ItemOf(x)?.Recognizer == item.Recognizer);

                    tree.Invalidate();
                    // On an iPad with a node width of 0, the left menu is made active and the
                    // chosen controller is marked for refresh, then unmarked at the end of this
                    // branch.
                    if (UI.Instance.IsIpad && tree.NodeWidth == 0 && UI.Instance.ActiveVC != UI.Instance.LeftMenuVC)
                        UI.Instance.ActiveVC = UI.Instance.LeftMenuVC;

                    if (UI.Instance.IsIpad && tree.NodeWidth == 0 && UI.Instance.ActiveVC == UI.Instance.LeftMenuVC)
                    {
                        foreach (var item2 in SubViewControllers.Keys)
                        {
                            if (ApplicationItem.GetCtrlDescriptorPropertyname(item2) == ctrlDescriptorPropertyname &&
                                item.Recognizer.Equals(item2.Recognizer) &&
                                item.Title.Equals(item2.Title))
                            {
                                foreach (var ar in SubViewControllers[item2])
                                {
                                    if (ar.Equals(vc))
                                        WidgetsToRefresh.Add(ar, false);
                                }
                            }
                        }
                    }

                    // The kept controller's item takes the opened item's identity and arguments,
                    // and a new controller is loaded from it.
                    ItemOf(vc).Identity = item.Identity;
                    ItemOf(vc).IdentityType = IdentityType.Instance; // HACK! see Bug 2399
                    ItemOf(vc).Arguments = item.Arguments;

                    if (ItemOf(vc) is TwoLineItemPair)
                    {
                        TwoLineItemPair si = ((TwoLineItemPair)ItemOf(vc));
                        si.SecondItem.Arguments = ((TwoLineItemPair)item).SecondItem.Arguments;
                        si.SecondItem.RecognizerType = ((TwoLineItemPair)item).SecondItem.RecognizerType;
                        contentController = si.LoadViewController(navigationController);
                    }
                    else
                    {
                        contentController = ItemOf(vc).LoadViewController(navigationController);
                    }
                    RemoveWidgetsWithLoadFlag();
                }
                else if (SubViewControllers.Any(x => ApplicationItem.GetCtrlDescriptorPropertyname(x.Key) == ctrlDescriptorPropertyname) &&
                    item.Recognizer.Contains(item.Recognizer))
                {
                    // Reached only when a group key matched but its recognizer is not contained in
                    // the item's. The first controller with the same recognizer is shown; if none
                    // matches, the page is unchanged.
                    foreach (var itemController in this.SubViewControllers[viewController])
                    {
                        if (ItemOf(itemController)?.Recognizer == item.Recognizer)
                        {
                            contentController = itemController;
                            break;
                        }
                    }
                }
                else
                {
                    // With a submenu widget configured and a page shown, that widget is used when
                    // it returns a controller; otherwise the item's own controller is loaded.
                    if (tree.SubMenuMoveToConfigured && internalContentController != null)
                    {
                        var vc = tree.LoadSubMenuMoveToWidget(item.Widget);
                        if (vc != null)
                        {
                            contentController = vc;
                        }
                        else
                        {
                            contentController = item.LoadViewController(navigationController);
                        }
                    }
                    else
                    {
                        contentController = item.LoadViewController(navigationController);
                    }
                }
                this.TitleImage = null;

                // A widget group that mixes descriptor names, and has no kept group for this name
                // yet, is recorded now. The shown page stands for the opened item, and the other
                // items are loaded or taken from saved drawer state.
                ApplicationItem[] appItems = CurrentNode[item.Widget].Items.ToArray();
                if (appItems.Any(x => ApplicationItem.GetCtrlDescriptorPropertyname(x) != ctrlDescriptorPropertyname)
                    && !(SubViewControllers.Any(x => ApplicationItem.GetCtrlDescriptorPropertyname(x.Key) == ctrlDescriptorPropertyname)))
                {
                    var vcs = new List<UIViewController>();
                    // With a submenu widget, only the shown page is kept.
                    if (tree.SubMenuMoveToConfigured)
                    {
                        vcs.Add(internalContentController);
                    }
                    else
                    {
                        foreach (var v in appItems)
                        {
                            if (v.Equals(item))
                            {
                                vcs.Add(internalContentController);
                            }
                            else
                            {
                                if (Publics.AppMain.TypeProvider.IsComingFromState)
                                {
                                    // When coming from state, each saved drawer widget whose path
                                    // matches the item adds its resolved controller, so one item
                                    // may add several controllers or none.
                                    foreach (var wv in Publics.AppMain.TypeProvider.XStateManager.GetWidgetsInState)
                                        if (wv is DrawerStatefullItem || wv is OverlayDrawer)
                                            if (ItemChecker.CheckPath(Publics.AppMain.StateManager.TheStateItems[Publics.AppMain.MountVC], v.Identity, v.Arguments))
                                            {
                                                vcs.Add((UIViewController)ItemChecker.PreResolvedThings);
                                            }
                                }
                                else
                                {
                                    vcs.Add(v.LoadViewController(navigationController));
                                }
                            }
                        }
                    }
                    // The group is kept under the row with the item's recognizer, only when at
                    // least one controller was collected; an existing entry is replaced.
                    var dictionaryItem = items.FirstOrDefault(i => i.Recognizer == item.Recognizer && vcs.Count > 0);
                    if (dictionaryItem != null)
                    {
                        if (!SubViewControllers.ContainsKey(dictionaryItem))
                            SubViewControllers.Add(dictionaryItem, vcs);
                        else
                            SubViewControllers[dictionaryItem] = vcs;
                    }
                }

                this.NavigationItem.LeftBarButtonItem.AccessibilityTraits = UIAccessibilityTrait.Button;
            }
            else
            {
                // Quick hack to let controller know in what direction to transition when pushed into the navigationcontroller/
                if (item != null && items.Any(data => item.Equals(data)))
                {
                    contentController = item.LoadViewController(navigationController);
                }
            }
            // While the menu is locked, the page is hidden.
            if (internalContentController != null)
                internalContentController.View.Hidden = MenuIsLocked;
            if (item != null && !(item is ControlPair<ApplicationItem, UIControl>)) // this code breaks the control
            {
                SetChildViewController(internalContentController);
            }

            if (item != null && !string.IsNullOrEmpty(item.Title))
            {
                // A pair takes the title of its first item.
                if (item is TwoLineItemPair)
                {
                    this.NavigationItem.Title = ((TwoLineItemPair)item).FirstItem.Title;
                }
                else
                    this.NavigationItem.Title = item.Title;
            }

            UpdateHomeButton();
        }

        protected virtual void CleanForMemoryWarning()
        {
            // Only the reference is cleared; the view and child link of that page stay in place.
            internalContentController = null;
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            AMLog.FireAnalyticsScreen("FlyOuttNavigationController");

            var catId = Analytics.TheCategoryIdentifier();
            Analytics.TheSEventTitleCollection.CatId = catId;
        }

        public override void DidReceiveMemoryWarning()
        {
            // tree exists only after ViewDidLoad, so a warning before that clears nothing.
            if (tree != null)
            {
                CleanForMemoryWarning();
            }
            base.DidReceiveMemoryWarning();
        }

        /// <summary>
        /// Does nothing on rotation; DidRotate and DidRotateWhileAway do the relayout.
        /// </summary>
        protected override void ReLoadDataAfterScreenRotate()
        {
        }

        #region FlyOutNavigationController Methods

        void MultiTaskNavigate(ApplicationItem item, bool force = false)
        {
            // Opens a page on the navigation controller, which becomes the content. The loaded
            // page is first made a child of that controller. When AreaWidthActual is
            // float.MaxValue and the menu is unlocked, the page is shown as a popup; otherwise it
            // is pushed without animation.
            if (item == null)
                return;
            EnsureNavigationController();
            var viewController = item.LoadViewController(navigationController);
            navigationController.AddChildViewController(viewController);
            if (AreaWidthActual == float.MaxValue && MenuIsLocked == false)
            {
                PopupView(item);
                return;
            }

            // Pages that accept it are told the width of the menu plus its area.
            if (viewController is IXMenuViewController)
            {
                ((IXMenuViewController)viewController).X_AWidth = menuWidth + AreaWidth;
            }

            navigationController.PushViewController(viewController, false);
            var postiion = SlideInPosition;
            SlideInPosition = menuDepth;
            contentController = navigationController;
            SlideInPosition = postiion;
        }

        void EnsureNavigationController()
        {
            // Reuses a navigation-controller content, or else makes a new one; either way it is
            // added as a child of this controller again.
            if (!(internalContentController is UINavigationController))
                navigationController = new UINavigationController();
            else
                navigationController = internalContentController as UINavigationController;
            this.AddChildViewController(navigationController);
        }

        void UpdateHomeButton()
        {
            // Adds the buttons only once, using the presence of titleButton as the check.
            if (!navigationBar.Subviews.Contains(titleButton))
            {
                navigationBar.AddSubviews(titleButton, btnHome);
                titleButton.SendSubviewToBack(topImage);
                titleButton.BringSubviewToFront(btnHome);
            }
        }

        void PopupView(ApplicationItem item)
        {
            // Hides every BaseView of the root view and lays the page's view over the whole root.
            // The Done button put in the left bar slot shows those views again and removes the
            // page's view.
            foreach (var view in Publics.AppMain.XRootView.Subviews)
            {
                if (view is BaseView)
                    view.Hidden = true;
            }
            var controller = item.LoadViewController(navigationController);
            controller.AddChildViewController(navigationController);
            controller.View.Frame = UI.Instance.XRootView.Bounds;
            controller.View.BackgroundColor = UIColor.Clear;
            UI.Instance.XRootView.AddSubview(controller.View);
            UI.Instance.XRootView.BringSubviewToFront(controller.View);
            this.NavigationItem.SetLeftBarButtonItem(
                new UIBarButtonItem(UIBarButtonSystemItem.Done, (s, e) =>
                {
                    foreach (var view in Publics.AppMain.XRootView.Subviews)
                    {
                        if (view is BaseView)
                            view.Hidden = false;
                    }
                    controller.View.RemoveFromSuperview();
                }), false);
        }

        void SetNavigationItemInView(ApplicationItem item, bool open = true)
        {
            // Needs btnHome, so it only works between ViewDidLoad and CleanUp; a null item or
            // title leaves the button as it is.
            if (item != null && item.Title != null)
            {
                btnHome.TitleLabel.Font = this.font;
                btnHome.SetTitle(L.S[item.Title] ?? item.Title, UIControlState.Normal);
                CGSize size = btnHome.StringSize(item.Title, btnHome.TitleLabel.Font);
                CGRect buttonFrame = btnHome.Frame;
                // The width is the text width plus 12 and 64 points of left space, capped at the
                // screen width minus 100. For example, text 80 wide gives 156, and on a 375-point
                // screen the cap is 275.
                buttonFrame.Width = (nfloat)Math.Min(size.Width + 12 + 64 /* left space */, UIScreen.MainScreen.Bounds.Width - 100);
                buttonFrame.Height = 64;
                btnHome.Frame = buttonFrame;
            }
        }

        /// <summary>
        /// Set only when a slide completes, so during a slide it still holds the earlier state; the
        /// getter is private.
        /// </summary>
        public bool IsOpen { private get; set; }

        internal void ShowMenu()
        {
            // Without a page there is no content to slide.
            if (internalContentController == null)
                return;
            // For example, menuWidth 315 with Distance set and AreaWidthActual 40 gives 355;
            // without Distance, the area is not added.
            nfloat offset = menuWidth + (Distance > 0 ? AreaWidthActual : 0);
            nfloat openDistance = menuDepth;
            // A menu depth greater than the width opens at x 0 instead.
            nfloat locationX = openDistance > menuWidth ? 0f : offset;
            _disableTouches = true;
            if (locationX < 0)
                locationX = 0f;

            // Reports the menu as opened only when it opens at 0. Any other x sets AreaWidthActual
            // to 0, so after the 355 example the next opening goes to 315.
            UpdateMenuIsOpened(locationX == 0, AreaWidthActual);

            SlideToPosition(internalContentController.View, locationX, 0.4);
        }

        internal void HideMenu()
        {
            if (internalContentController == null)
                return;
            _disableTouches = true;
            // Closing returns the content to 0, or to the lock distance while locked.
            if (menuLockDistance == float.MaxValue)
                SlideToPosition(internalContentController.View, 0, 0.4);
            else
                SlideToPosition(internalContentController.View, menuLockDistance, 0.4);
        }

        /// <summary>
        /// Exported as animationEnded so the Objective-C runtime can call it; it shows the current
        /// item's title on the home button when selection indication is on.
        /// </summary>
        [Export("animationEnded")]
        void hideComplete()
        {
            if (menuData.VisibleMenuSelectionIndication)
                SetNavigationItemInView(currentItem);
        }

        public void ToggleMenu()
        {
            // When a toolbar responder exists, its content scrolls back to the top and bounces,
            // except while it pages and a loading indicator is shown.
            if (AREToolBar.getResponder() != null)
            {
                UIScrollView content = AREToolBar.getCWVRef().Content;
                if (!content.PagingEnabled || !LoadingIndicatorActive)
                {
                    content.SetContentOffset(new CGPoint(0, 0), false);
                    content.Bounces = true;
                }
            }
            if (IsOpen)
                HideMenu();
            else
                ShowMenu();
        }

        #endregion

        void SetupDatasource()
        {
            tree = new TreeHandler();
            // refresh the nodes based on the 'logged in' state
            LoadNodes();

            // Runs after LoadNodes, so the rows come from the fresh tree; when the option is on,
            // the first row becomes itemToSelectFirst.
            if (SelectFirstItemOnLoad && items.Any() && items.Count > 0)
            {
                itemToSelectFirst = items.FirstOrDefault();
            }
        }

        void Setup()
        {
            // The insets take MenuDepth as it is set at this point.
            var table = new UITableView
            {
                ContentInset = new UIEdgeInsets(MenuDepth, 0, 0, 0),
                ScrollIndicatorInsets = new UIEdgeInsets(MenuDepth, 0, 0, 0),
                BackgroundColor = UIColor.Clear
            };
            Publics.Instance.SetTableView(table);

            Setup(table);
        }

        void OpenFirstMenuItem()
        {
            var indexPath = NSIndexPath.FromRowSection(0, 0);
            // With a search function, the first AREDisplayWidget item of the first node that is
            // already shown in navigation picks the row. Counting starts at 1, so a match on the
            // second item gives row 2; otherwise row 0 opens.
            if (SearchInNavigationController != null)
            {
                int index = 1;
                foreach (var menuItem in CurrentNode[0].Items)
                {
                    if (menuItem.Widget == "AREDisplayWidget" && SearchInNavigationController(menuItem))
                    {
                        indexPath = NSIndexPath.FromRowSection(index, 0);
                        break;
                    }
                    index++;
                }
            }
            DidSelectRow(items[(int)indexPath.Row], indexPath);
        }

        void DoOpeningsAnimationIfNeeded()
        {
            // Runs once, and only when there is a first item and auto-opening is on.
            if (itemToSelectFirst == null || didOpeningsAnimation || !autoOpenFirstItem)
                return;
            didOpeningsAnimation = true;
            openingsAnimation = true;
            // Places the content at x 0 while openingsAnimation is set.
            SetContentViewSize(UIScreen.MainScreen.Bounds.Size);
            // The queued task opens the first row and ends the opening placement. It then turns
            // off automatic expansion on every node below the root that has items.
            Scheduler.QueueOffSprite(() => Task.Factory.StartNew(async () =>
            {
                await Task.Delay(0);
                OpenFirstMenuItem();
                openingsAnimation = false;
                Action<TreeNode> localTree = null;
                localTree = (TreeNode x) =>
                {
                    // Leaves have no children to visit, which ends the recursion.
                    if (x.Count == 0)
                        return;
                    foreach (AdvancedTreeNode xtreeNode in x.Nodes.Where(m => m.Items != null).Cast<AdvancedTreeNode>())
                        xtreeNode.ExpandAutomatically = false;
                    foreach (TreeNode child in x.Nodes)
                        localTree(child);
                };
                localTree(CurrentNode);
            })
            );
        }

        internal static void PreInitializeWidget(ApplicationItem item)
        {
            // The item's ParentWidget must be this menu type (LoadNodes sets it); a null parent
            // does nothing.
            FlyOutNavigationController selfInstance = (FlyOutNavigationController)item.ParentWidget;
            if (selfInstance == null)
                return;

            // Settings are read from a deep copy of the item.
            ApplicationItem firstItem = (ApplicationItem)Publics.AppMain.XDeepCopy(item);

            selfInstance.MenuDepth = (firstItem.MenuIconPosition == MenuLayoutData.ICONPOS_TOP ? 40 : 0);
            selfInstance.MenuIconOffset = firstItem.ICON_OFFSET;
            selfInstance.VisibleMenuSelectionIndication = firstItem.VisibleMenuSelectionIndication;

            // The shadow is recoloured only after ViewDidLoad has made it, and only when a
            // non-clear colour is configured.
            if (selfInstance.shadowView != null && UIColor.Clear != Publics.AppMain.TypeProvider.MenuShadow)
                selfInstance.shadowView.BackgroundColor = Publics.AppMain.TypeProvider.MenuShadow;
        }

        void OrientationObserver(NSNotification notification)
        {
            var d = UIScreen.MainScreen.Bounds;

            // Each rotation resizes the shadow to the screen and the tap area to the screen width
            // minus menuWidth; for example, 667 minus 315 gives 352.
            if (shadowView != null)
                shadowView.Frame = new CGRect(0, 0, d.Width, d.Height);

            if (transparantAntiClickView == null)
                return;

            transparantAntiClickView.Frame = new CGRect(0, 0, d.Width - menuWidth, d.Height);

            // While the menu is open, the tap area and the bar are brought back to the front.
            if (notification != null && IsOpen)
            {
                View.BringSubviewToFront(transparantAntiClickView);
                View.BringSubviewToFront(this.navigationBar);
            }
        }

        /// <summary>
        /// The menu tree: one node per child of this menu's item, in their order.
        /// </summary>
        TreeNode CurrentNode
        {
            get
            {
                // Built on first read. LoadNodes sets rootNode before it reloads the table, so
                // reading items during that reload does not rebuild the tree again.
                if (rootNode == null)
                    LoadNodes();
                return rootNode;
            }
        }

        IEnumerable<TreeNode> Nodes
        {
            // Holds only the root.
            get { return new[] { CurrentNode }; }
        }

        internal UIImage TitleImage
        {
            // null removes the title view; an image is shown in a new image view.
            set { NavigationItem.TitleView = value == null ? null : new UIImageView(value); }
        }

        bool LoadingIndicatorActive
        {
            get { return activityIndicatorView != null && !activityIndicatorView.Hidden; }
        }

        internal ApplicationItem CurrentChild
        {
            get { return currentItem; }
        }

        internal UINavigationController ChildNavigationController
        {
            get { return navigationController; }
        }

        internal void PopToParent()
        {
            if (navigationController != null)
                navigationController.PopToRootViewController(false);
        }

        static ApplicationItem ItemOf(UIViewController controller)
        {
            // Returns null for controllers that are not widgets and for a null controller.
            var widget = controller as WidgetBase;
            return widget == null ? null : widget.ApplicationItem;
        }

        static void UpdateCurrentItem(ApplicationItem item)
        {
            currentItem = item;
        }

        /// <summary>
        /// Builds the menu tree from the children of this menu's item, ordered by Order (unset
        /// first). With reload the table shows the new rows.
        /// </summary>
        void LoadNodes(bool reload = true)
        {
            // The root is an expanded Normal node, so AddMenuItems turns each child into a row.
            // Children are sorted with a missing Order counted as 0, and OrderBy keeps equal keys
            // in their source order; for example, orders 2, none, 1 give none, 1, 2.
            var root = new AdvancedTreeNode { Title = ApplicationItem == null ? null : ApplicationItem.Caption, NodeType = NodeType.Normal, IsExpanded = true };
            if (ApplicationItem != null && ApplicationItem.Children != null)
            {
                foreach (var child in ApplicationItem.Children.OrderBy(c => c.Order ?? 0))
                {
                    // Each child points back to this menu, which PreInitializeWidget reads.
                    child.ParentWidget = this;
                    root.Add(new AdvancedTreeNode { Title = child.Caption, Recognizer = child.Name, NodeType = NodeType.Normal, Items = new List<ApplicationItem> { child } });
                }
            }
            rootNode = root;
            // currentItem is shared, so an item set by another menu is kept; only null is replaced
            // with this menu's item.
            if (currentItem == null)
                currentItem = ApplicationItem;
            if (reload)
                LoadData();
        }

        /// <summary>
        /// Shows the current menu rows in the table.
        /// </summary>
        void LoadData()
        {
            // Before Setup there is no table, so nothing is shown.
            if (table == null)
                return;
            // A new source with the current rows is made every time; a tap on a row goes to
            // DidSelectRow.
            var source = new WidgetTableViewSource<UITableViewCell, TreeNode>(table, items.Cast<TreeNode>().ToList(), DrawCell);
            source.OnSelect = (node, index) => DidSelectRow(node, index);
            table.Source = source;
            table.ReloadData();
        }

        /// <summary>
        /// The rows of the menu under the node, as AddMenuItems lays them out.
        /// </summary>
        IEnumerable<ApplicationItem> MapNodesToItems(TreeNode node)
        {
            var list = new List<ApplicationItem>();
            if (node != null)
                AddMenuItems(node, list, 0);
            return list;
        }

        /// <summary>
        /// The row of the item in the menu, or of the row pairing it; row -1 when it is not shown.
        /// </summary>
        NSIndexPath NodeToIndexPath(ApplicationItem item)
        {
            var rows = items;
            // A pair row is found through its items, because the pair objects are rebuilt on each
            // read. For example, an item held as the second item of row 3 gives row 3.
            var row = rows.IndexOf(item);
            if (row < 0)
                row = rows.FindIndex(r => r is TwoLineItemPair && (((TwoLineItemPair)r).FirstItem == item || ((TwoLineItemPair)r).SecondItem == item));
            return NSIndexPath.FromRowSection(row, 0);
        }

        /// <summary>
        /// The row of the menu that opens the same page as the item (same name), or null.
        /// </summary>
        ApplicationItem SearchItem(ApplicationItem item)
        {
            // Matches by reference or by an equal non-null recognizer, so a copy of a row's item
            // still matches.
            return items.FirstOrDefault(m => m == item || (m.Recognizer != null && m.Recognizer == item.Recognizer));
        }

        /// <summary>
        /// The controller saved for this menu type, made from the item saved with it.
        /// </summary>
        UIViewController GetStatefullViewController()
        {
            // Tries restoreItem first, then the startup item, then the first row. The result is
            // null when there is none, and the contentController setter ignores null.
            var saved = restoreItem ?? ItemToSelectOnStartup ?? items.FirstOrDefault();
            return saved == null ? null : saved.LoadViewController(navigationController);
        }

        Task ViewDidStartAsync()
        {
            AMLog.FireAnalyticsScreen(GetType().Name);
            return Task.FromResult(true);
        }

        void NOPFunc()
        {
        }

        /// <summary>
        /// Reports the menu as opened or closed with the width of its extra area.
        /// </summary>
        void UpdateMenuIsOpened(bool isOpened, nfloat areaWidth)
        {
            AreaWidthActual = isOpened ? areaWidth : 0;
        }

        /// <summary>
        /// Locks the content beside the menu when the item asks for it (its MenuLocked property),
        /// else releases a lock.
        /// </summary>
        void MenuLocked(ApplicationItem item, NSIndexPath index)
        {
            bool locked;
            // bool.TryParse accepts true in any letter case. Any other text, or an item without
            // the lock, releases a lock that is set; a locked item keeps the content at menuWidth.
            if (item != null && bool.TryParse(item["MenuLocked"], out locked) && locked)
                SetMenuIsLocked(menuWidth);
            else if (MenuIsLocked)
                SetMenuIsLocked(float.MaxValue);
        }

        /// <summary>
        /// Marks the row of the item as the selected one.
        /// </summary>
        void MarkSelected(ApplicationItem item)
        {
            var index = NodeToIndexPath(item);
            // Rows not shown (row -1) are not marked.
            if (index.Row < 0)
                return;
            // The previous row is deselected only when it is a different row.
            if (oldSelected != null && oldSelected.Row != index.Row)
                DeselectItem(oldSelected);
            table.SelectRow(index, false, UITableViewScrollPosition.None);
            oldSelected = index;
        }

        void DeselectItem(NSIndexPath index)
        {
            if (table != null)
                table.DeselectRow(index, false);
        }

        /// <summary>
        /// Drops the controllers kept for a refresh once they were shown again.
        /// </summary>
        void RemoveWidgetsWithLoadFlag()
        {
            // Copied to a list first, because the map cannot change while it is being enumerated.
            foreach (var controller in WidgetsToRefresh.Where(w => !w.Value).Select(w => w.Key).ToList())
                WidgetsToRefresh.Remove(controller);
        }

        /// <summary>
        /// The menu's bar takes the title of the chosen node.
        /// </summary>
        void SetNodeTitleAndIcon(TreeNode node, ApplicationItem item)
        {
            // The node's title wins, with the item's title as the fallback; with neither, the bar
            // title stays as it is.
            var title = node.Title ?? (item == null ? null : item.Title);
            if (title != null)
                NavigationItem.Title = title;
        }

        void OnAccDwTextChanged(object sender, EventArgs e)
        {
            // Removed from the messages' TransitionChanged event in CleanUp.
            UpdateHomeButton();
        }

        /// <summary>
        /// Shows the rows in the list's own table, which takes the insets and colour of the given
        /// one; without a list table the given one is put on the menu's view.
        /// </summary>
        void Setup(UITableView table)
        {
            var listTable = TableView;
            if (listTable != null && listTable != table)
            {
                listTable.ContentInset = table.ContentInset;
                listTable.ScrollIndicatorInsets = table.ScrollIndicatorInsets;
                listTable.BackgroundColor = table.BackgroundColor;
                table = listTable;
                Publics.Instance.SetTableView(table);
            }
            else if (table.Superview != View)
                View.AddSubview(table);
            this.table = table;
            // Placed below the 66-point bar, menuWidth wide and as high as the screen minus the
            // bar; for example, 601 on a 667-point screen.
            table.Frame = new CGRect(0, 66, menuWidth, UIScreen.MainScreen.Bounds.Height - 66);
            LoadData();
        }
    }
}
