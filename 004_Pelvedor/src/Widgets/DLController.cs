using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

using Foundation;
using UIKit;
using CoreGraphics;
using CoreLocation;
using MapKit;


using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;
using Pelvedor.Services;

namespace Pelvedor.Widgets
{
    [Widget("DataList", (int)Environment.DataListView.List, "List")]
    [Widget("DataList", (int)Environment.DataListView.Map, "Map")]
    [Widget("DataList", (int)Environment.DataListView.Calendar, "Calendar")]
    [Widget("DataList", (int)Environment.DataListView.Graph, "Graph")]
    [Widget("Lijst")]
    [Widget("Lijst", 1)]
    [PelvedorID("cd373d3b-48ed-43aa-b8da-4fd97531e8e1")]
    [Preserve(AllMembers = true)]
    internal partial class DLController : DataWidgetBase<CMSListContent>, ISupportsLiveUpdate, ISplitMaster, IBaseListViewController
    {
        /// <summary>
        /// The bar that SetSearchbar puts in the navigation title view. It is null until the first
        /// search set-up or ShowSearchBar, and each SetupSearchBarInternal replaces it with a new
        /// bar.
        /// </summary>
        protected DWSearchBar searchBar;
        private UIView topImageView;
        /// <summary>
        /// Observer tokens from NSNotificationCenter, kept so Dispose can remove exactly these two
        /// observers. They are registered in ViewDidLoad and are null before it.
        /// </summary>
        private NSObject keyboardWillShowNotification;
        private NSObject keyboardWillHideNotification;
        /// <summary>
        /// Made in ViewDidLoad. Its AccessibilityValue holds the DataListView that ToggleView shows
        /// next. It is disposed and set to null when ToggleViewInternal falls back to the
        /// header-only empty view.
        /// </summary>
        private UIButton btnToggleView;
        private nfloat SuperViewHeightOffset = 0;
        private UIBarButtonItem sendMailButton;
        /// <summary>
        /// True between the keyboard's will-show and will-hide notifications. While it is true, the
        /// toggle button stays hidden and DidRotate moves first responder on the active control's
        /// view.
        /// </summary>
        private bool isKeyboardVisible;

        /// <summary>
        /// Property names of the application item. PerformUpdate matches changed keys against the
        /// index, distinct, grouping, sort and header names, and CreateMapsControl copies the pin
        /// field value onto the web service under MapViewPinFieldProperty.
        /// </summary>
        internal const string ColumnProperty = "Columns";
        internal const string ShowParentItemInHeaderProperty = "ShowParentItemInHeader";
        internal const string HeaderTemplateProperty = "HeaderTemplate";
        internal const string HeaderDataProviderIdProperty = "Header_DataProviderId";
        internal const string HeaderDataProviderTableIdProperty = "Header_DataProviderTableId";
        internal const string ItemTemplateProperty = "ItemTemplate";
        internal const string SortFieldsProperty = "SortFields";
        internal const string DistinctFieldProperty = "DistinctField";
        internal const string GroupAlphabeticallyProperty = "GroupAlphabetically";
        internal const string IndexFieldProperty = "IndexField";
        internal const string HeaderFieldProperty = "HeaderField";
        internal const string EmptyViewTextProperty = "EmptyText";
        internal const string DataTableIdProperty = "DataTableId";
        internal const string FilterExpressionProperty = "FilterExpression";
        internal const string SearchFieldsProperty = "SearchFields";
        internal const string SearchLookupFieldsProperty = "SearchLookupFields";
        internal const string ListViewEnabledProperty = "IsListViewEnabled";
        internal const string MapViewEnabledProperty = "IsMapViewEnabled";
        internal const string MapViewPinFieldProperty = "PinField";
        internal const string CoverFlowEnabledProperty = "IsCoverFlowViewEnabled";
        internal const string CoverFlowTitleFieldProperty = "Coverflow_TitleField";
        internal const string CoverFlowImageFieldProperty = "Coverflow_ImageField";
        internal const string DefaultViewProperty = "DefaultView";
        internal const string EnableFeaturedItemsProperty = "EnableFeaturedItems";
        internal const string FeaturedItemsTemplateProperty = "FeaturedItemsTemplate";
        internal const string FeaturedItemsFilterProperty = "FeaturedItemsFilter";
        internal const string SkipListWithOneItemProperty = "SkipListWithOneItem";
        internal const string TemplateLayoutProperty = "TemplateLayout";
        internal const string DetailTemplateProperty = "DetailTemplate";

        /// <summary>
        /// Every control made in ViewDidLoad, in creation order: list, cover flow, map, calendar,
        /// graph, then JavaScript. Each control is added here in the same step that adds its model
        /// to views, so both lists have the same length and order.
        /// </summary>
        readonly List<DLControl> activeViews = new List<DLControl>();
        protected DLControl activeView;

        /// <summary>
        /// Holds the grouping and sorting for the rows. PerformUpdate creates it on a live change
        /// when it is absent, its streams are closed when the view disappears, and CleanUp disposes
        /// and clears it.
        /// </summary>
        DLDataContainer dataContainer;
        /// <summary>
        /// Models of the controls. It stays null until ViewDidLoad, and RefreshDataSource uses that
        /// to tell whether the controls exist yet.
        /// </summary>
        List<DataListView> views = null;

        /// <summary>
        /// Set together with dataSourceDidInitialUpdate when rows are first bound.
        /// ShouldAutoUpdateData is its negation, and CleanUp clears both so the next showing counts
        /// as the first again.
        /// </summary>
        bool didBindData;
        bool dataSourceDidInitialUpdate;
        bool notifyPending;

        protected LayoutTemplate headerLayout;
        protected LayoutTemplate footerLayout;

        protected Action<CMSListContent> deleteItemDelegate;
        protected Func<CMSListContent, bool> canDeleteItemDelegate;

        /// <summary>
        /// Current split view role; only the IsMaster setter changes it.
        /// </summary>
        bool masterMode;

        protected bool SearchbarIsSetup { get; private set; }

        DLSettings settings;

        /// <summary>
        /// The settings this list and its controls share, read from the application item on first use.
        /// </summary>
        internal DLSettings Settings
        {
            get
            {
                // Created on the first read and cached, so every control given this.Settings
                // shares one instance, including the Data that each bind replaces.
                if (settings == null)
                {
                    settings = new DLSettings(ApplicationItem);
                }
                return settings;
            }
        }

        internal ApplicationItem Item
        {
            get { return ApplicationItem; }
        }


        /// <summary>
        /// The favourite button the base puts on the right of the navigation bar.
        /// </summary>
        protected UIBarButtonItem FavoriteButton
        {
            // When SetupFavoriteButtonInternal placed the share-by-mail button, this returns that
            // button rather than the base's favourite button.
            get { return NavigationItem.RightBarButtonItem; }
        }

        DLNoItemView emptySetView;

        /// <summary>
        /// The view shown when no control is active, made on first use.
        /// </summary>
        internal DLNoItemView EmptySetView
        {
            get
            {
                if (emptySetView == null)
                {
                    // Sized to the view's bounds at first access and kept filling the view by the
                    // autoresizing mask. Being added last, it lies over the controls already in
                    // the view.
                    emptySetView = new DLNoItemView(View.Bounds);
                    emptySetView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
                    View.AddSubview(emptySetView);
                }
                return emptySetView;
            }
        }

        /// <summary>
        /// The control that is shown now.
        /// </summary>
        public DLControl CurrentView
        {
            get { return activeView; }
        }

        internal UIView TopImageView
        {
            get { return topImageView; }
        }

        internal void SetImage(UIView imageView)
        {
            topImageView = imageView;
        }

        /// <summary>
        /// Reads the rows again from the item's connector (else from the application item) and
        /// binds them to the controls; a failed load keeps the rows shown and reports the failure.
        /// </summary>
        internal void UpdateDataSource()
        {
            // Rows given to the item's data (SetDataSource) are shown as they are, not the connector's.
            if (Item != null && Item.DataSource != null && Item.DataSource.HasRowsGiven)
            {
                // RefreshDataSource filters the given rows through DataSource's AdditionalFilter
                // and binds them. Returning here keeps the connector from replacing them.
                RefreshDataSource();
                return;
            }
            var connector = ActiveDataConnector;
            if (connector != null)
            {
                // The connector prepares its data source before DataSource is read below.
                connector.InitializeDataSource();
            }
            var source = connector == null ? null : connector.DataSource;
            if (source == null)
            {
                // With no connector or no data source, rows are read straight from the item and
                // bound through the same main-thread path as a finished update.
                Settings.Data = DLSettings.LoadData(Item);
                HandleDataUpdateCompleted();
                return;
            }
            // Wired again on each update: the container drops its listeners when the list leaves the screen.
            source.UpdateCompleted -= HandleSourceUpdateCompleted;
            // Removing before adding leaves one subscription per handler however often this runs.
            // It runs on each ViewDidAppear unless JSON search is on, so without this one finished
            // update would bind several times.
            source.UpdateCompleted += HandleSourceUpdateCompleted;
            source.UpdateFailed -= HandleSourceUpdateFailed;
            source.UpdateFailed += HandleSourceUpdateFailed;
            // The result arrives through HandleSourceUpdateCompleted or HandleSourceUpdateFailed,
            // which move the UI work to the main thread.
            source.Update();
        }

        void HandleSourceUpdateCompleted(object sender, EventArgs e)
        {
            // A Result that is null or not an IList<CMSListContent> keeps the rows bound before,
            // so a result of another shape does not blank the list.
            Settings.Data = ((IDataSource)sender).Result as IList<CMSListContent> ?? Settings.Data;
            // The item's data may hide rows (Filter): they are not shown.
            var hidden = Item != null && Item.DataSource != null ? Item.DataSource.AdditionalFilter : null;
            // Where keeps only the rows the item's filter returns true for. The filtered copy
            // replaces Settings.Data before binding.
            if (hidden != null && Settings.Data != null)
                Settings.Data = Settings.Data.Where(hidden).ToList();
            HandleDataUpdateCompleted();
        }

        void HandleSourceUpdateFailed(object sender, EventArgs e)
        {
            // Shares the main-thread failure handling with HandleDataTaskFailed; the event
            // arguments go no further.
            HandleDataUpdateFailed(e);
        }

        /// <summary>
        /// Builds a row test for one field. A value already of type T goes to the predicate, and
        /// for T of Char a non-empty string is tested by its first character. Null, empty strings
        /// and values of other types give false. For example, with T Char a field holding "apple"
        /// calls predicate('a'), while "" or 42 gives false.
        /// </summary>
        static Func<CMSListContent, bool> ItemMatchingField<T>(string field, Func<T, bool> predicate)
        {
            return item =>
            {
                object value = item[field];
                if (value is T)
                {
                    return predicate((T)value);
                }
                var text = value as string;
                if (typeof(T) == typeof(Char) && !String.IsNullOrEmpty(text))
                {
                    return predicate((T)(object)text[0]);
                }
                return false;
            };
        }

        public DLController()
        {
        }

        protected DLController(IntPtr ptr) : base(ptr)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // The top image view is added before the controls, so by UIKit's subview order the
            // controls added below are drawn over it.
            SetImage(new UIImageView());
            View.AddSubview(TopImageView);

            // The tokens are kept for Dispose. The handlers only change isKeyboardVisible and the
            // toggle button.
            keyboardWillShowNotification = NSNotificationCenter.DefaultCenter.AddObserver(UIKeyboard.WillShowNotification, HandleKeyboardWillShowNotification);

            keyboardWillHideNotification = NSNotificationCenter.DefaultCenter.AddObserver(UIKeyboard.WillHideNotification, HandleKeyboardWillHideNotification);

            // gather views:
            views = new List<DataListView>();

            // The order of these checks sets the order of activeViews and views. The
            // FirstOrDefault look-ups in SetupSuitableViews, ToggleView and UpdateToggleViewButton
            // fall back on that order.
            if (DLSettings.IsListViewEnabled(this.Item))
            {
                CreateListControl();
            }

            if (DLSettings.IsCoverFlowViewEnabled(this.Item))
            {
                CreateCoverFlowControl();
            }

            if (DLSettings.IsMapViewEnabled(this.Item))
            {
                CreateMapsControl();
            }

            if (DLSettings.IsCalendarViewEnabled(this.Item))
            {
                CreateCalendarControl();
            }

            if (DLSettings.IsGraphViewEnabled(this.Item))
            {
                CreateGraphControl();
            }

            if(DLSettings.IsJavascriptViewEnabled(this.Item))
            {
                CreateJavaScriptControl();
            }


			// The controls fill the view; ToggleView shows only the active one. A record chosen in
			// any of them is opened by this list.
			foreach (var control in activeViews)
			{
				control.ItemSelected = HandleItemSelected;
				// RefreshData is started and an already completed task is returned, so the
				// control's await finishes at once rather than after the reload.
				control.CreatePullToRefreshTask = () => { RefreshData(); return System.Threading.Tasks.Task.CompletedTask; };
				// Each control covers the whole view and resizes with it; ToggleView later hides
				// all but one.
				control.Frame = View.Bounds;
				control.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
				View.AddSubview(control);
			}

			btnToggleView = new UIButton(UIButtonType.Custom);
			// The first view to show is the item's default view, or List when none is set.
			// ToggleView reads this value back by casting it to DataListView.
			btnToggleView.AccessibilityValue = (NSString)(DefaultView ?? DataListView.List);
			btnToggleView.TouchUpInside += HandleToggleViewButtonClicked;

			// Needs btnToggleView and the controls above to exist, because ToggleView reads the
			// button's stored view and picks the control of that type.
			ToggleView();

        }

        protected override void PlaceTopImageView(UIView view)
        {
            // The top image view goes into the active control; with no active control it is left
            // where it is.
            if (activeView != null)
            {
                activeView.AddSubview(view);
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // When JSON search runs on the current app, rows load only when a search sets
            // ActiveInputParameter, not on each appearance.
            if(!Settings.IsJsonSearchOnCurrentAppEnabled)
                UpdateDataSource();

            // A title containing '{' shows as an empty navigation title and any other title shows
            // as it is; a null title leaves the navigation title unchanged.
            if (Title != null)
                NavigationItem.Title = Title.Contains("{") ? String.Empty : Title;
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
            // remove keyboard and overlay elements if view is not visible.
            View.EndEditing(true);
        }

        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);
            if (dataContainer != null)
            {
                // Only the container's streams close here. The container itself stays for the next
                // appearance, unlike in CleanUp, which disposes it.
                dataContainer.CloseStreams();
            }
        }

        private void HandleKeyboardWillHideNotification(NSNotification obj)
        {
            isKeyboardVisible = false;
            // After the keyboard hides, the button shows again if the active control is visible.
            // The null target keeps the view already stored in the button.
            UpdateToggleViewButton(activeView.IsVisible, null);
        }

        private void HandleKeyboardWillShowNotification(NSNotification obj)
        {
            isKeyboardVisible = true;
            // The button is hidden while the keyboard is up, and isKeyboardVisible keeps later
            // updates from showing it.
            UpdateToggleViewButton(false, null);
        }

        private void HandleToggleViewButtonClicked(object sender, EventArgs e)
        {
            var prevousView = activeView;
            // Selection runs again through ToggleViewInternal, which uses the number of controls
            // to decide how the next view is chosen.
            ToggleViewInternal(prevousView);
        }

        protected override void ViewDidStart()
        {
            // Forwarded only when a container exists; before PerformUpdate makes one, nothing
            // happens.
            if (DataContainer != null)
            {
                DataContainer.HandleViewDidStart();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing the observers stops the notification center from calling handlers on
                // this controller after disposal.
                if (keyboardWillShowNotification != null)
                {
                    NSNotificationCenter.DefaultCenter.RemoveObserver(keyboardWillShowNotification);
                }
                if (keyboardWillHideNotification != null)
                {
                    NSNotificationCenter.DefaultCenter.RemoveObserver(keyboardWillHideNotification);
                }
                if (btnToggleView != null)
                {
                    btnToggleView.Dispose();
                }

                // Only the visible control is disposed here; the models of all controls in views
                // are disposed below.
                if (activeView != null)
                {
                    activeView.Dispose();
                }
                if (searchBar != null)
                {
                    searchBar.Dispose();
                }

                if (views != null)
                {
                    foreach (var view in views)
                    {
                        view.Dispose();
                    }
                }

                if (dataContainer != null)
                {
                    // Streams are closed before the container is disposed, in the same order as in
                    // CleanUp.
                    dataContainer.CloseStreams();
                    dataContainer.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        internal override void CleanUp()
        {
            base.CleanUp();
            // Clearing the flags makes ShouldAutoUpdateData true again, and nulling the container
            // makes PerformUpdate build a new one on the next live change.
            dataSourceDidInitialUpdate = false;
            didBindData = false;

            if (dataContainer != null)
            {
                dataContainer.CloseStreams();
                dataContainer.Dispose();
                dataContainer = null;
            }

            // The height offset goes back to 0 with the rest of the per-showing state.
            SuperViewHeightOffset = 0;
        }

        public override void DidRotate(UIInterfaceOrientation fromInterfaceOrientation)
        {
            base.DidRotate(fromInterfaceOrientation);

            if (isKeyboardVisible)
            {
                activeView.View.ResignFirstResponder();
                activeView.View.BecomeFirstResponder();
            }
        }

        protected override void SetupFavoriteButtonInternal(UIViewController context)
        {
            // The share-by-mail button replaces the favourite button only when three things hold:
            // favourites are on, the web service has an empty name or there is none (a null
            // service gives a null name), and DataListController.CanShareFavorites allows it. The
            // first two parts are the same test as CanSendMail.
            if (Settings.Favorites == true && String.IsNullOrEmpty(WebService?.Name) && DataListController.CanShareFavorites(WebService))
            {
                sendMailButton = new UIBarButtonItem(UIBarButtonSystemItem.Action);
                sendMailButton.Clicked += ShareFavoritesViaMail;
                NavigationItem.RightBarButtonItem = sendMailButton;
            }
            else
            {
                base.SetupFavoriteButtonInternal(context);
            }
        }

        private void ShareFavoritesViaMail(object sender, EventArgs e)
        {
            DataListController.SendFavoritesByMail(
                WebService,
                this.NavigationController,
                sendMailButton,
                Title
            );
        }

        /// <summary>
        /// Shows the list's search bar (in the navigation bar) and starts a search.
        /// </summary>
        internal void ShowSearchBar()
        {
            // The setter also writes Settings.IsSearchEnabled, so later SetupSearchBar calls build
            // a bar as well.
            ShouldEnableSearching = true;
            // An existing bar is reused. A new bar gets the rows and handlers through
            // SetSearchbar.
            if (searchBar == null)
                SetSearchbar(new DWSearchBar());
            searchBar.Hidden = false;
        }

        private void SetSearchbar(DWSearchBar searchBar)
        {
            this.searchBar = searchBar;
            // The bar gets the rows bound now; SetDataSource gives it newer rows after each bind.
            this.searchBar.ListContent = this.Settings.Data;
            this.searchBar.OnSearch = Search;
            this.searchBar.OnFilterContentForSearchText = FilterUpdate;
            // Setting TitleView puts the bar in the navigation bar in place of the title.
            this.NavigationItem.TitleView = searchBar;
        }

        #region ISupportsLiveUpdate implementation

        /// <summary>
        /// Applies each changed property in the order changes.Keys gives them. Sort, index,
        /// distinct and grouping keys rebuild the container's order and groups and then read the
        /// rows again, so two such keys read the rows twice. The header field rebuilds only the
        /// grouping and reloads each control's table. Any other key is only copied onto the item.
        /// </summary>
        public void PerformUpdate(ApplicationItem target, PropertyBag changes)
        {
            foreach (String key in changes.Keys)
            {
                switch (key)
                {
                    case IndexFieldProperty:
                    case DistinctFieldProperty:
                    case GroupAlphabeticallyProperty:
                    case SortFieldsProperty:
                        {
                            if (this.dataContainer == null)
                            {
                                // The first live change creates the container from the target
                                // item. Later changes clear its sort options so that SetupSorting
                                // and SetupIndexing below set them afresh.
                                this.dataContainer = new DLDataContainer(WebService, target);
                            }
                            else
                            {
                                this.dataContainer.ResetSortOptions();
                            }
                            SetupSorting(this.dataContainer, this.Item);
                            SetupIndexing(this.dataContainer, this.Item);

                            // The new value is copied from the target after the container is set
                            // up, and then UpdateDataSource reads and binds the rows again.
                            this.Item.SetProperty(key, target[key]);
                            UpdateDataSource();
                        }
                        break;
                    case HeaderFieldProperty:
                        {
                            if (this.dataContainer == null)
                            {
                                this.dataContainer = new DLDataContainer(WebService, target);
                            }
                            else
                            {
                                // Only the index options are cleared; the sorting stays as it was.
                                this.dataContainer.ResetIndexOptions();
                            }
                            SetupIndexing(this.dataContainer, this.Item);

                            this.Item.SetProperty(key, target[key]);
                            // Each control's table reloads so the new header grouping shows
                            // without reading the rows again.
                            foreach (DLControl view in activeViews)
                            {
                                view.ViewController.ReloadData();
                            }
                        }
                        break;
                    default:
                        // Other keys only change the item; nothing on screen is refreshed for them
                        // here.
                        this.Item.SetProperty(key, target[key]);
                        break;
                }
            }
        }

        #endregion

        internal bool IsJustOneItemEnabled
        {
            set
            {
                // These setters write straight into the shared Settings, so the controls see the
                // new value the next time they read it.
                Settings.IsJustOneItemEnabled = value;
            }

        }

        internal bool IsSearchEnabled
        {
            set
            {
                Settings.IsSearchEnabled = value;
            }
        }

        internal bool ShowParentItemInHeader
        {
            set
            {
                Settings.ShowParentItemInHeader = value;
            }
        }

        internal string EmptyViewText
        {
            set
            {
                Settings.EmptyText = value;
            }
        }

        internal string SearchBarPlaceHolder
        {
            get
            {
                return Settings.SearchPlaceholder;
            }
        }

        internal string SearchFields
        {
            get
            {
                return Settings.SearchFields;
            }
        }

        internal string SearchLookupFields
        {
            get
            {
                return Settings.SearchLookupFields;
            }
        }

        internal string SortFields
        {
            get
            {
                return Settings.SortFields;
            }
        }

        internal bool CanSendMail
        {
            get
            {
                // True when favourites are on and the web service has no name or is absent. Unlike
                // SetupFavoriteButtonInternal, it does not ask
                // DataListController.CanShareFavorites.
                return (Settings.Favorites && String.IsNullOrEmpty(WebService?.Name));
            }
        }

        internal DataModel.AMWebservice WebService
        {
            get
            {
                // The setter below replaces the contents of Settings.WebServices, which this
                // getter reads through Settings.WebService.
                return Settings.WebService;
            }
            set
            {
                // The list's own web service is replaced; null leaves it none.
                Settings.WebServices.Clear();
                if (value != null)
                {
                    Settings.WebServices.Add(value);
                }
            }
        }

        internal virtual DLDataContainer DataContainer
        {
            get
            {
                return dataContainer;
            }
        }

        internal DataListView DefaultView
        {
            get
            {
                return Settings.DefaultView;
            }
        }

        internal List<DataListView> Views
        {
            get
            {
                return views;
            }
        }

        protected virtual void HandleItemSelected(CMSListContent selectedItem)
        {
            // Uses the list's stored arguments and animates only when Settings.Animation includes
            // the Push flag.
            HandleItemSelected(selectedItem, Settings.Arguments, Settings.Animation.HasFlag(AnimationType.Push));
        }

        protected virtual void HandleItemSelected(CMSListContent selectedItem, ArgumentStore arguments, bool animated)
        {
            ApplicationItem itemToShow;
            // TryGetItem decides whether the row leads to one of the page's items. If it does,
            // that item opens below with the arguments.
            if (!DLSettings.TryGetItem(Item, selectedItem, out itemToShow))
            {
                // A row of data, not one of the page's items, opens its detail.
                if (selectedItem != null)
                {
                    // With a null row and no matching item, as from ShowChildForNavigation without
                    // a match, nothing opens.
                    ShowDetail(selectedItem, animated);
                }
                return;
            }

            // The chosen row is handed to the opened screen as its current item.
            if (selectedItem != null)
            {
                arguments[WidgetBase.CurrentItemArgument] = selectedItem;
            }
            if (itemToShow.Arguments == null)
            {
                // An item without arguments gets an empty dictionary before the copy.
                itemToShow.Arguments = new Dictionary<string, object>();
            }
            foreach (var argument in arguments)
            {
                // Values from the store overwrite keys of the same name and leave the item's other
                // arguments in place.
                itemToShow.Arguments[argument.Key] = argument.Value;
            }
            ShowChild(itemToShow, animated);
        }

        /// <summary>
        /// Opens the row's detail page in the sibling browser, which moves to the detail of the row
        /// before or after it.
        /// </summary>
        private void ShowDetail(CMSListContent row, bool animated)
        {
            // The detail item is built for this row from the list's item. If its view controller
            // is not a DLDetailController, nothing opens.
            var detailItem = DLDetailController.DetailItemOf(Item, row);
            var detail = detailItem.LoadViewController(NavigationController) as DLDetailController;
            if (detail == null)
            {
                return;
            }
            // Rows is Settings.VisibleData, so the previous and next moves go through those rows
            // and not the full Data.
            detail.Rows = Settings.VisibleData;
            var browser = new DLDetailNextPreviousDataSource(detail, detail);
            detail.Initialize(detailItem);
            // The detail is wrapped in a SiblingNavigationViewController that carries the browser,
            // and is pushed with the detail item.
            PushViewControllerDW(new SiblingNavigationViewController(detail) { Browser = browser }, animated, null, detailItem);
        }

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        protected virtual void Setup()
        {
        }

        protected virtual void HandleHeaderWebServiceUpdateComplete(object sender, AMWebserviceOnSuccessEventArgs e)
        {
            // The sender is cast to AMWebservice, so a sender of another type reaches
            // UpdateHeaderFromWebService as null.
            UpdateHeaderFromWebService(sender as AMWebservice);
        }

        protected virtual void UpdateHeaderFromWebService(AMWebservice headerWebService)
        {
        }

        protected bool ShouldAutoUpdateData
        {
            get
            {
                // this will only be true only the first time a controller is displayed
                return !didBindData;
            }
        }

        /// <summary>
        /// Picks the model that fits best: the first one matching the active control, else the one
        /// named like DefaultView, else the first model. When DefaultView is List, Map, Calendar or
        /// Graph, each model of that type is flagged IsDefaultView and the pick becomes the first
        /// flagged model, which is null if no model of that type exists. A pick that is still null
        /// falls back to any flagged model. For example, with models [List, Map] and DefaultView
        /// Map, the Map model is flagged and picked. ToggleView then shows the control stored in
        /// the toggle button.
        /// </summary>
        void SetupSuitableViews()
        {
            var bestFittingView = views.FirstOrDefault(v => v.TryMatchViewController(activeView));
            if (bestFittingView == null)
            {
                bestFittingView = views.FirstOrDefault(v => v.Name == DefaultView);
            }
            if (bestFittingView == null)
            {
                bestFittingView = views.FirstOrDefault();
            }

            //Support 'old' default view behaviour (UI5)
            if (DefaultView == DataListView.List)
            {
                foreach (var dv in views.Where(v => v.Type == DLViewType.List))
                {
                    dv.IsDefaultView = true;
                }

                bestFittingView = views.FirstOrDefault(v => v.IsDefaultView);
            }

            // deprecated, non-javascript
            if (DefaultView == DataListView.Map)
            {
                foreach (var dv in views.Where(v => v.Type == DLViewType.Map))
                {
                    dv.IsDefaultView = true;
                }

                bestFittingView = views.FirstOrDefault(v => v.IsDefaultView);
            }

            // deprecated, non-javascript
            if (DefaultView == DataListView.Calendar)
            {
                foreach (var dv in views.Where(v => v.Type == DLViewType.Calendar))
                {
                    dv.IsDefaultView = true;
                }

                bestFittingView = views.FirstOrDefault(v => v.IsDefaultView);
            }

            // deprecated, non-javascript
            if (DefaultView == DataListView.Graph)
            {
                foreach (var dv in views.Where(v => v.Type == DLViewType.Graph))
                {
                    dv.IsDefaultView = true;
                }

                bestFittingView = views.FirstOrDefault(v => v.IsDefaultView);
            }

            if (bestFittingView == null)
            {
                bestFittingView = views.FirstOrDefault(v => v.IsDefaultView);
            }

            if (bestFittingView != null)
            {
                // DefaultViewChanged is true only when a control was already active, so it is
                // false on the first selection.
                bestFittingView.DefaultViewChanged = activeView != null;
            }

            ToggleView();
        }

        protected virtual void SetupSearchBar()
        {
            // The bar is set up only when search is enabled. SetDataSource calls this on each
            // bind, and each set-up builds a new DWSearchBar that replaces the title view.
            if (Settings.IsSearchEnabled)
            {
                SetupSearchBarInternal();
            }
        }

        protected override void UpdateFavoriteStatus()
        {
            base.UpdateFavoriteStatus();

            // The button is touched only once data exists, and is then enabled only while the
            // active control is not empty.
            if (FavoriteButton != null && Settings.Data != null)
            {
                FavoriteButton.Enabled = !activeView.IsEmpty;
            }
        }

        private void HandleDataUpdateCompleted()
        {
            // Binding touches UIKit views, so it is moved to the main thread whatever thread the
            // update finished on.
            InvokeOnMainThread(HandleDataUpdateCompletedInternal);
        }

        internal override void HandleDataTaskFailed()
        {
            // Both failure paths end in HandleDataUpdateFailedInternal on the main thread.
            InvokeOnMainThread(HandleDataUpdateFailedInternal);
        }

        private void HandleDataUpdateFailed(object ex)
        {
            InvokeOnMainThread(HandleDataUpdateFailedInternal);
        }

        private void Search(string searchString)
        {
            // With JSON search, the typed text becomes ActiveInputParameter and the rows are bound
            // again; otherwise the active control's table reloads.
            if(Settings.IsJsonSearchOnCurrentAppEnabled)
            {
                Settings.ActiveInputParameter = searchString;
                this.HandleDataUpdateCompleted();
            }
            else
            {
                this.activeView.ViewController.ReloadData();
            }
        }

        private void FilterUpdate()
        {
            // Only in local search mode is the favourite state refreshed while typing; JSON search
            // rebinds, and SetDataSource updates the state.
            if(!Settings.IsJsonSearchOnCurrentAppEnabled)
                UpdateFavoriteStatus();
        }

        /// <summary>
        /// Hands the shared Settings to every control, not the data argument, so the controls read
        /// rows from Settings. With SkipListWithOneItem on and exactly one row, that row opens as
        /// if chosen. Otherwise the search bar gets the rows and the view is chosen again. The
        /// favourite state is updated in both cases.
        /// </summary>
        protected override void SetDataSource(ICollection<CMSListContent> data)
        {
            foreach (DLControl activeView in this.activeViews)
            {
                activeView.DataSource = this.Settings;
            }

            SetupSearchBar();

            if (Settings.SkipListWithOneItem && Settings.Data != null && Settings.Data.Count == 1)
            {
                IEnumerator<CMSListContent> enumerator = Settings.Data.GetEnumerator();
                enumerator.MoveNext();
                // The single row is taken through an enumerator and opened through
                // HandleItemSelected.
                HandleJustOneItem(enumerator.Current);
            }
            else
            {
                if (searchBar != null)
                {
                    searchBar.ListContent = Settings.Data;
                }
                // The view is chosen again on each bind, so the number of controls and the rows
                // decide what shows.
                this.ToggleViewInternal(null);
            }

            UpdateFavoriteStatus();
        }

        /// <summary>
        /// Shows one control: the first whose type matches the ReferencedViewType of the view
        /// stored in the toggle button. It pops screens pushed from the previous control when that
        /// control asks for it, then sets the button's icon and accessibility label from the new
        /// control's type. It hides every control, stores the next target through
        /// UpdateToggleViewButton, and shows the chosen control.
        /// </summary>
        protected void ToggleView()
        {
            if (activeView != null && activeView.AutoPopSubController)
            {
                // Pages pushed from the old control close without animation before the switch, so
                // they do not stay over a different view.
                NavigationController.PopToRootViewController(animated: false);
            }

            // set the active view:
            activeView = this.activeViews.FirstOrDefault(v => v.Type == ((DataListView)btnToggleView.AccessibilityValue).ReferencedViewType);

            string labelKey;

            // update the toggle button icon
            btnToggleView.AccessibilityIdentifier = DLControl.FinalizeAccessibilityId(activeView, "ToggleViewButton");
            // labelKey is a key name such as GoToMapView and is used as the label as it is. Cover
            // flow and JavaScript controls keep the previous image and get a null label.
            switch (activeView.Type)
            {
                case DLViewType.Map:
                    btnToggleView.SetImage(UIImage.FromBundle("showmap"), UIControlState.Normal);
                    labelKey = "GoToMapView";
                    break;
                case DLViewType.ListExclusive:
                case DLViewType.SplitScreen:
                    btnToggleView.SetImage(UIImage.FromBundle("showlist"), UIControlState.Normal);
                    labelKey = "GoToListView";
                    break;
                case DLViewType.List:
                    btnToggleView.SetImage(UIImage.FromBundle("showlist"), UIControlState.Normal);
                    labelKey = "GoToListView";
                    break;
                case DLViewType.Calendar:
                    btnToggleView.SetImage(UIImage.FromBundle("showcalendar"), UIControlState.Normal);
                    labelKey = "GoToCalendarView";
                    break;
                case DLViewType.Graph:
                    btnToggleView.SetImage(UIImage.FromBundle("showgraph"), UIControlState.Normal);
                    labelKey = "GoToGraphView";
                    break;
                default:
                    labelKey = null;
                    break;
            }
            btnToggleView.AccessibilityLabel = labelKey;


            // hide everything first
            foreach (DLControl view in activeViews)
            {
                // All controls are hidden before one is shown, so only the chosen one stays
                // visible.
                view.IsVisible = false;
            }

            // The next target is worked out from the new active control before it becomes visible.
            UpdateToggleViewButton();

            // only the active view should be visible now!
            activeView.IsVisible = true;

            View.SetNeedsLayout(); // assume rendering state may have changed

        }


        /// <summary>
        /// Shows the toggle button when there is another view to go to, and stores that view in it.
        /// </summary>
        private void UpdateToggleViewButton(bool showToggleButton, DataListView nextView)
        {
            // Stores nextView in the button when one is given, and hides the button when there is
            // nothing to switch to or the keyboard is up. After ToggleViewInternal has disposed
            // the button, this does nothing.
            if (btnToggleView == null)
            {
                return;
            }
            if (nextView != null)
            {
                btnToggleView.AccessibilityValue = (NSString)nextView;
            }
            btnToggleView.Hidden = !showToggleButton || isKeyboardVisible;
        }

        /// <summary>
        /// The map goes to the first model of any other listed type, and each of those types goes
        /// to the first map model; any other type gets no target. For example, with list and map
        /// controls, a shown list stores the Map model and shows the button, while a list alone
        /// stores nothing and hides it.
        /// </summary>
        private void UpdateToggleViewButton()
        {
            DataListView nextView;

            // set the other view type
            switch (activeView.Type)
            {
                case DLViewType.Map:
                    nextView = views.FirstOrDefault(v => v.Type == DLViewType.List || v.Type == DLViewType.CoverFlow || v.Type == DLViewType.Calendar || v.Type == DLViewType.Graph || v.Type == DLViewType.JavaScript);
                    break;
                case DLViewType.List:
                case DLViewType.CoverFlow:
                case DLViewType.Calendar:
                case DLViewType.Graph:
                case DLViewType.JavaScript:
                    nextView = views.FirstOrDefault(v => v.Type == DLViewType.Map);
                    break;
                default:
                    nextView = null;
                    break;
            }

            var showToggleButton = (nextView != null);

            UpdateToggleViewButton(showToggleButton, nextView);
        }

        private void CreateMapsControl()
        {
            // The item's pin field is copied onto the web service before the map control is made,
            // and only when both the service and a non-empty value exist.
            var webService = Settings.WebService;
            if (webService != null)
            {
                var pinField = Item[MapViewPinFieldProperty];
                if (!String.IsNullOrEmpty(pinField))
                {
                    webService[MapViewPinFieldProperty] = pinField;
                }
            }

            var mapView = new DLMapsControl(this.Settings);
			mapView.SetNavigationController(this.NavigationController);
			activeViews.Add(mapView);
            views.Add(mapView.Model);
        }

        private void CreateListControl()
        {
            // The list control comes from dlList, the single cached instance, so ListView and
            // dlList return the same object when the list is enabled.
            var listView = dlList;
			listView.SetNavigationController(this.NavigationController);
			activeViews.Add(listView);
            views.Add(listView.Model);
        }

        private void CreateGraphControl()
        {
            var graphView = new DLGraphControl(this.Settings);
			graphView.SetNavigationController(this.NavigationController);
			activeViews.Add(graphView);
            views.Add(graphView.Model);
        }

        private void CreateCalendarControl()
        {
            var calendarView = new DLCalendarControl(this.Settings);
			calendarView.SetNavigationController(this.NavigationController);
			activeViews.Add(calendarView);
            views.Add(calendarView.Model);
        }

        private void CreateCoverFlowControl()
        {
            var coverFlowView = new DLCoverFlow(this.Settings);
			coverFlowView.SetNavigationController(this.NavigationController);
			activeViews.Add(coverFlowView);
            views.Add(coverFlowView.Model);
        }

        private void CreateJavaScriptControl()
        {
                var javascriptView = new DLJavaScriptControl(this.Settings);
                
                // A JavaScript control that reports an error is added to neither list, so no view
                // is offered for it.
                if (!javascriptView.HasError)
                {
                    activeViews.Add(javascriptView);
                    views.Add(javascriptView.Model);
                }
              
        }

        /// <summary>
        /// Builds the header layout into the view with its root 45 points high and clear. It then
        /// adds to that root a text view bound to __HEADER__, in the bold system font and the
        /// navigation bar tint, vertically centred, 10 points from the left, with a transparent
        /// background and no focus or input. A footer definition is built into the view as it is,
        /// and a null definition leaves that layout unset.
        /// </summary>
        private void InitHeaderFooter(LayoutDefinition headerDef, LayoutDefinition footerDef)
        {
            if (headerDef != null)
            {
                this.headerLayout = new LayoutTemplate();
                LayoutManager.Current.Build(this.headerLayout, headerDef, View);

                // Only the height changes; x, y and width stay from the built frame.
                headerLayout.Root.Frame = new CGRect(headerLayout.Root.Frame.X, headerLayout.Root.Frame.Y, headerLayout.Root.Frame.Width, 45f);
                headerLayout.Root.BackgroundColor = UIColor.Clear;

                var tvSectionLayout = new LayoutTemplate();
                var tvSectionLayoutDef = new LayoutDefinition(new LayoutDefinitionSettings()) { ui = "TextView" };
                tvSectionLayoutDef.SetValue("binding", "__HEADER__");

                tvSectionLayoutDef.SetValue("fontSize", UIFont.SystemFontSize.ToString());
                tvSectionLayoutDef.SetValue("fontColor", Theme.NavigationBarTintColor.ToHexString());
                tvSectionLayoutDef.SetValue("fontFamily", UIFont.BoldSystemFontOfSize(UIFont.SystemFontSize).Name);
                tvSectionLayoutDef.SetValue("top.centerv", "header");
                tvSectionLayoutDef.SetValue("left", "dim.abs.left");

                tvSectionLayoutDef.SetValue("left.offset", "10.0");
                tvSectionLayoutDef.SetValue("paddingH", "15.0");
                tvSectionLayoutDef.SetValue("bgcolor", "#00000000");
                tvSectionLayoutDef.SetValue("focusable", "false");
                tvSectionLayoutDef.SetValue("enabled", "false");

                LayoutManager.Current.Build(tvSectionLayout, tvSectionLayoutDef, headerLayout.Root);
            }

            if (footerDef != null)
            {
                this.footerLayout = new LayoutTemplate();
                LayoutManager.Current.Build(this.footerLayout, footerDef, View);
            }
        }

        private void HandleJustOneItem(CMSListContent item)
        {
            // The only row is treated as a row the user chose, with the list's stored arguments.
            HandleItemSelected(item);
        }

        private void HandleDataUpdateCompletedInternal()
        {
            // With no rows, nothing is bound and the first-bind flags stay unset.
            if (Settings.Data == null)
            {
                return;
            }


            // The flags are set before binding, so ShouldAutoUpdateData is already false while the
            // controls take the rows.
            dataSourceDidInitialUpdate = true;
            didBindData = true;

            // if there's only ONE item, return immediatley with it:

            SetDataSource(Settings.Data);
        }

        /// <summary>
        /// Fills the active control's empty view. With the parent shown in the header, it shows the
        /// header template, or nothing if none is set; otherwise it shows the empty text in the
        /// theme's colours. The view is then unhidden and the favourite state updated.
        /// </summary>
        private void HandleDataUpdateFailedInternal()
        {
            DLNoItemView emptyView = activeView.ViewController.EmptySetView;

            if (this.Settings.ShowParentItemInHeader)
            {
                if(this.Settings.HeaderLayoutTemplate != null)
                {
                    ObservableCollection<LayoutTemplate> headerLayouts = new ObservableCollection<LayoutTemplate>(new[] { this.Settings.HeaderLayoutTemplate });
                    emptyView.SetupWithHeaders(headerLayouts);
                }
            }
            else
            {
                emptyView.Text = this.Settings.EmptyText;
                emptyView.TintColor = Theme?.NavigationBarTintColor;
                emptyView.HighlightColor = Theme?.LinkColor;
            }

            emptyView.IsHidden = false;
            UpdateFavoriteStatus();
        }

        private void SetupSearchBarInternal()
        {
            // A new bar is made on each call; SetSearchbar below makes it the list's bar.
            DWSearchBar searchBar = new DWSearchBar();

            if (!String.IsNullOrEmpty(Settings.SearchPlaceholder))
            {
                searchBar.DefaultSearchText = Settings.SearchPlaceholder;
            }

            if (DLSettings.IsSearchInputFieldsEnabled(Settings.Item))
            {
                // The web service gets any missing search input parameters before the bar is set.
                SetupInputSearch(Settings.WebService, DLSettings.GetSearchInputParameters(Settings.Item));
            }

            SetSearchbar(searchBar);
            this.SearchbarIsSetup = true;                                       
            UpdateFavoriteStatus();
        }

        /// <summary>
        /// Works only with an existing bar and a web service. Search puts the input view's text in
        /// ActiveInputParameter and binds again. With JSON search and at least one searchable
        /// parameter, typing does the same as soon as the text differs from the active parameter,
        /// sending '*' for blank text. Each search parameter missing from the web service's input
        /// parameters is then added with an empty value.
        /// </summary>
        private void SetupInputSearch(AMWebservice webservice, List<WSInputParameter> searchParams)
        {
            if (searchBar != null && webservice != null)
            {
                searchBar.OnSearch = delegate(string obj) {
                    Settings.ActiveInputParameter = searchBar.InputView?.Text;
                    this.HandleDataUpdateCompleted();
                };

                if(Settings.IsJsonSearchOnCurrentAppEnabled)
                {
                    var liveSearchParametersNames = searchParams.Where(x => x.IsSearchable).Select(x => x.Name).ToList(); // does currently not work with dedicated columns, since then there is no search parameter, but multiple fields

                    if(liveSearchParametersNames.Any())
                    {
                        searchBar.OnFilterContentForSearchText = delegate()
                        {
                            var searchText = searchBar.InputView?.Text;
                            // Unchanged text does not bind again, so repeated callbacks with the
                            // same text do no work.
                            if (!String.Equals(Settings.ActiveInputParameter, searchText))
                            {
                                //follow cipage behaviour and send a &a=*
                                Settings.ActiveInputParameter = string.IsNullOrWhiteSpace(searchText) ? "*" : searchText;
                                HandleDataUpdateCompleted();
                            }
                        };
                    }
                    
                }

                var paramExists = false;
                foreach (var searchParam in searchParams)
                {
                    // Reset for each parameter, since each one is looked up on its own.
                    paramExists = false;
                    if (webservice.InputParameters != null)
                    {
                        foreach (var cParam in webservice.InputParameters)
                        {
                            // A parameter counts as present when an existing input parameter's
                            // name or value text contains its name. For example, a search
                            // parameter city matches an input parameter named city_name.
                            if (cParam.Name.Contains(searchParam.Name)
                                || Convert.ToString(cParam.Value).Contains(searchParam.Name))
                            {
                                paramExists = true;
                                break;
                            }
                        }
                    }
                    if (!paramExists)
                    {
                        // Missing parameters are added with an empty value.
                        webservice[searchParam.Name] = "";
                    }
                }
            }
        }

        /// <summary>
        /// Chooses how the view is picked from the number of controls. With several, Map is stored
        /// in the button and SetupSuitableViews runs, ending in ToggleView. With one, the models
        /// are flagged and ToggleView runs. With none, and only when the parent shows in the header
        /// and there is exactly one row, the toggle button is removed and the empty view shows the
        /// header for that row.
        /// </summary>
        private void ToggleViewInternal(DLControl previousView)
        {
            // when filter is simply one value (button has value stored as property)
            if (activeViews.Count > 1)
            {
                btnToggleView.AccessibilityValue = (NSString)DataListView.Map;
                SetupSuitableViews();
            }
            else if (activeViews.Count == 1)
            {
                foreach(DataListView view in views) {
                    // A model is flagged default exactly when its type is the type of the only
                    // control.
                    view.IsDefaultView = view.Type == activeViews[0].Type;
                }
                ToggleView();
            }
            else if ((Settings.ShowParentItemInHeader && Settings.DataSource != null && ((IList<CMSListContent>)Settings.DataSource).Count == 1))
            {
                // No control is active in this case, so later reads of activeView see null.
                activeView = null;

                if (btnToggleView != null)
                {
                    btnToggleView.RemoveFromSuperview();
                    btnToggleView.Dispose();
                    // Nulling the field makes UpdateToggleViewButton return early from now on.
                    btnToggleView = null;
                }

                DLNoItemView emptyView = this.EmptySetView;
                ObservableCollection<LayoutTemplate> headerLayouts = new ObservableCollection<LayoutTemplate>(new[] { this.Settings.HeaderLayoutTemplate });

                // Settings.DataSource is cast to IList<CMSListContent>. Its first row fills the
                // header, and the split view is passed along.
                emptyView.SetupWithHeaders(headerLayouts, ((IList<CMSListContent>)Settings.DataSource).FirstOrDefault(), this.Settings.Splitview);
            }


        }

        public override void ApplyTheme()
        {
            base.ApplyTheme();
            // Only an existing search bar picks up the new theme.
            if (this.searchBar != null)
            {
                searchBar.UpdateTheme();
            }
        }

        public bool CanBeMaster
        {
            // Only a list that is not itself in a split view can be master.
            get { return Settings.Splitview == null; }
        }

        public bool IsMaster
        {
            set
            {
                // An unchanged value causes no layout pass.
                if (value == masterMode) return;
                masterMode = value;
                base.View.SetNeedsLayout();

            }
        }

        /// <summary>
        /// The data sets of the list's data, each on the row chosen last, and the queries made from
        /// the list.
        /// </summary>
        internal AMDataContext DataContext
        {
            // A new context is built from DataSource on each read.
            get { return new AMDataContext(DataSource); }
        }

        /// <summary>
        /// Whether the list reads its data on first show when the app is online and nothing is cached.
        /// </summary>
        internal bool DownloadWhenApplicationIsOnlineAndNoCacheExists { get; set; }

        bool shouldEnableSearching;

        /// <summary>
        /// Whether the list shows its search bar.
        /// </summary>
        internal bool ShouldEnableSearching
        {
            get { return shouldEnableSearching; }
            // Also writes Settings.IsSearchEnabled, so SetupSearchBar follows this flag.
            set { shouldEnableSearching = value; IsSearchEnabled = value; }
        }

        readonly List<ChildItemTemplate> childItemTemplates = new List<ChildItemTemplate>();

        /// <summary>
        /// Shows the rows of the item's child of the template's name in cells of its type.
        /// </summary>
        protected void AddChildItemTemplate(ChildItemTemplate template)
        {
            childItemTemplates.Add(template);
        }

        /// <summary>
        /// How many rows can be chosen at a time.
        /// </summary>
        internal AMSelectMode SelectMode { get; set; }

        /// <summary>
        /// Values from the last Filter call; null after ResetVisibility.
        /// </summary>
        Dictionary<string, object> hiddenValues;

        /// <summary>
        /// Rows whose fields hold one of the values given are not shown (SetFilter replaces the
        /// values given before).
        /// </summary>
        internal void Filter(AMFilterMode mode, Dictionary<string, object> values = null)
        {
            if (mode == AMFilterMode.ClearAll)
            {
                ResetVisibility();
                return;
            }
            // The values are copied so that later changes to the caller's dictionary do not change
            // the filter. Values must be non-null unless the mode is ClearAll, because copying
            // null throws ArgumentNullException.
            hiddenValues = new Dictionary<string, object>(values);
            // A row is kept only if none of its fields matches the hidden value for that key. For
            // example, with {Status: closed}, a row whose Status is Closed is hidden. The filter
            // takes effect on the next RefreshDataSource; with no DataSource only the values are
            // stored.
            if (DataSource != null)
                DataSource.AdditionalFilter = row => !hiddenValues.Any(hidden => IsSameValue(row[hidden.Key], hidden.Value));
        }

        static bool IsSameValue(object field, object value)
        {
            // Two nulls match; a null against a value does not.
            if (field == null || value == null)
                return field == value;
            // Both sides are compared as invariant-culture text ignoring case, so 10 matches "10"
            // and 1.5 matches "1.5" whatever the device's culture.
            return string.Equals(Convert.ToString(field, System.Globalization.CultureInfo.InvariantCulture), Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Every row is shown again: the values hidden by Filter are cleared.
        /// </summary>
        internal void ResetVisibility()
        {
            hiddenValues = null;
            // The data source's filter is dropped, so the next bind shows every row.
            if (DataSource != null)
                DataSource.AdditionalFilter = null;
        }

        /// <summary>
        /// Shows the rows of the list's data (those its filter lets through), else reads them again
        /// from the list's connector.
        /// </summary>
        internal override void RefreshDataSource(AMRefreshDataFlags flags = AMRefreshDataFlags.All)
        {
            // Without a row list, the rows are read again through UpdateDataSource, but only once
            // the view is loaded.
            var list = DataSource == null ? null : DataSource.CMSList;
            if (list == null)
            {
                if (IsViewLoaded)
                    UpdateDataSource();
                return;
            }
            var filter = DataSource.AdditionalFilter;
            // A null filter keeps every row, and the filtered copy becomes Settings.Data.
            Settings.Data = list.Where(row => filter == null || filter(row)).ToList();
            // Before the list's views are made (set-up runs in ViewDidLoad) they show the rows when made.
            if (views != null)
                HandleDataUpdateCompleted();
        }

        /// <summary>
        /// The list becomes the detail side of a split view, not its master.
        /// </summary>
        internal void SetupAsSplitDetail(ISplitMaster detail)
        {
            // It is the given master whose IsMaster is set to false; this controller's own mode is
            // unchanged.
            detail.IsMaster = false;
        }

        internal static void SetupHeaders(DLDataContainer dataContainer, ApplicationItem applicationItem)
        {
        }

        /// <summary>
        /// Groups by the first non-empty setting, in this order: group field title, index field,
        /// distinct field. A group title groups rows with a non-empty string in Field_&lt;title&gt;
        /// by that string. An index field groups rows whose value is a character or a non-empty
        /// string by its upper-cased first character, so "apple" goes under 'A'. A distinct field
        /// groups rows holding any string by that string. With none set, no grouping is added.
        /// </summary>
        internal static void SetupIndexing(DLDataContainer dataContainer, ApplicationItem applicationItem)
        {
            String groupFieldTitle = DLSettings.GetGroupFieldTitle(applicationItem);
            String indexField = DLSettings.GetIndexField(applicationItem);
            String distinctField = DLSettings.GetDistinctField(applicationItem);

            if (!String.IsNullOrEmpty(groupFieldTitle))
            {
                Func<CMSListContent, bool> byColumnFunc = ItemMatchingField<String>("Field_" + groupFieldTitle, value => !String.IsNullOrEmpty(value));
                dataContainer.GroupBy(byColumnFunc, item => (String)item["Field_" + groupFieldTitle]);
            }
            else if (!String.IsNullOrEmpty(indexField))
            {
                Func<CMSListContent, bool> byColumnFunc = ItemMatchingField<Char>(indexField, value => true);
                dataContainer.GroupBy(byColumnFunc, item => Char.ToUpper(((String)item[indexField]).FirstOrDefault()));
            }
            else if (!String.IsNullOrEmpty(distinctField))
            {
                Func<CMSListContent, bool> byColumnFunc = ItemMatchingField<String>(distinctField, value => true);
                dataContainer.GroupBy(byColumnFunc, item => (String)item[distinctField]);
            }
        }

        internal static void SetupSorting(DLDataContainer dataContainer, ApplicationItem applicationItem)
        {
            String sortField = DLSettings.GetSortField(applicationItem);

            if (sortField != null)
            {
                // A leading '-' means descending: "-Date" sorts on Date descending and "Name"
                // sorts on Name ascending. A null sort field adds no order.
                bool shouldSortDescending = sortField.StartsWith("-", StringComparison.Ordinal);
                int startOfColumnName = shouldSortDescending ? 1 : 0;
                String columnToSortOn = sortField.Substring(startOfColumnName);
                dataContainer.OrderBy(item => item[columnToSortOn], shouldSortDescending);
            }
        }


        private static void ShowChildForNavigation(DLController dlController, ArgumentStore arguments, bool animated)
        {
            // Opens the item that TryGetItem gives for a null row, with these arguments; with no
            // such item nothing opens.
            dlController.HandleItemSelected(null, arguments, animated);
        }

        [ScriptProperty("Filter", true)]
        [Obfuscation(Exclude = true)]
        internal static void SetScriptFilter(ApplicationItem item, string value)
        {
            // Only a non-empty value is stored, and currentFilter reads it back. Null or empty
            // leaves the earlier filter in place.
            if (!String.IsNullOrEmpty(value))
            {
                item.Arguments["filter"] = value;
            }
        }

        internal override void UpdateSelectedItem(object item) 
        {
            // An application item opens directly. Anything else goes through HandleItemSelected as
            // a row with fresh empty arguments, animated, and a value that is not a CMSListContent
            // arrives there as null.
            if (item is ApplicationItem)
            {
                var appItem = (ApplicationItem) item;
                ShowChild(appItem, true);
            }
            else 
            {
                ArgumentStore args = new ArgumentStore();

                HandleItemSelected(item as CMSListContent, args, true);
            }
        }

        /// <summary>
        /// The address of a path relative to the base (an absolute path stays as it is).
        /// </summary>
        internal static Uri GetUri(Uri baseUri, string path)
        {
            // A null path becomes empty, which resolves to the base itself; a relative path
            // resolves against the base by the Uri rules.
            return new Uri(baseUri, path ?? String.Empty);
        }

        DLListControl listControl;

        /// <summary>
        /// The list control of the data list, made on first use (the controls are set up before
        /// the list view is added).
        /// </summary>
        protected DLListControl dlList
        {
            // Made once with the shared Settings and reused, whether or not the list view is
            // enabled.
            get { return listControl ?? (listControl = new DLListControl(this.Settings)); }
        }

        /// <summary>
        /// The list control among the shown controls; null when the list shows none.
        /// </summary>
        internal DLListControl ListView
        {
            get { return activeViews.OfType<DLListControl>().FirstOrDefault(); }
        }

        /// <summary>
        /// The filter the item's script set (its "filter" argument); null when none is set.
        /// </summary>
        protected string currentFilter
        {
            get
            {
                object filter;
                // A filter argument that is not a string also gives null.
                return Item != null && Item.Arguments != null && Item.Arguments.TryGetValue("filter", out filter) ? filter as string : null;
            }
        }

        /// <summary>
        /// The list's search bar; null while it has none.
        /// </summary>
        protected DWSearchBar SearchBar
        {
            get { return searchBar; }
        }

        /// <summary>
        /// The list opens as a view popping out over the page.
        /// </summary>
        protected bool popOutIntoView;

        /// <summary>
        /// Attaches the item (one holding a data source, such as a filter) to the list's item and
        /// reads the rows again.
        /// </summary>
        internal void Attach(ApplicationItem appItem)
        {
            // The item is added only once, but the rows are read again even when it was already
            // attached.
            if (Item != null && !Item.Data.collection.Contains(appItem))
                Item.Data.collection.Add(appItem);
            UpdateDataSource();
        }

        /// <summary>
        /// Runs the list's web service with the parameter values; the answer or the error arrives
        /// through its events.
        /// </summary>
        protected void ExecuteWebService(Dictionary<string, object> parameterValues)
        {
            if (WebService != null)
            {
                // Without a web service nothing runs and no event follows.
                WebService.ExecuteAsync(parameterValues);
            }
        }

        /// <summary>
        /// The screen takes the user's touches again.
        /// </summary>
        protected void EnableUserInput()
        {
            View.UserInteractionEnabled = true;
        }

        /// <summary>
        /// The screen takes no touches while a request runs.
        /// </summary>
        protected void DisableUserInput()
        {
            View.UserInteractionEnabled = false;
        }

        /// <summary>
        /// Shows the rows of the web service's answer. A row refers to each row handed on in the
        /// item's tree whose id one of its columns holds (e.g. a time slot to its chosen resource).
        /// </summary>
        protected void HandleWebserviceLoadSuccess(AMWebservice webService)
        {
            // A table that does not deserialize becomes an empty list.
            var rows = webService.DataSet.TableDeserialize<CMSList>() ?? new CMSList();
            // Handed-on rows are the CMSListContent values among the item's arguments that have an
            // Id.
            var handedOn = ApplicationItem == null ? new List<CMSListContent>() : ApplicationItem.Argument.Values.OfType<CMSListContent>().Where(c => c["Id"] != null).ToList();
            // For every row, each handed-on row whose Id text equals the text of any non-Id field
            // is added to its References. For example, a slot whose ResourceId is "7" gets the
            // handed-on resource with Id 7. The work grows as rows times handed-on rows times
            // fields.
            foreach (var row in rows)
                foreach (var referred in handedOn)
                    if (row.FieldNames.Any(f => f != "Id" && Equals(Convert.ToString(row[f]), Convert.ToString(referred["Id"]))))
                        row.References.Add(referred);
            // Binding moves to the main thread. Without a data source the rows go to HandleResult;
            // otherwise they become the data source's rows and RefreshDataSource applies its
            // filter and binds them.
            BeginInvokeOnMainThread(() =>
            {
                if (DataSource == null)
                {
                    HandleResult(rows);
                    return;
                }
                DataSource.SetDataSource(rows);
                RefreshDataSource();
            });
        }

        /// <summary>
        /// A web service that failed shows no rows.
        /// </summary>
        protected void HandleWebserviceLoadError(AMWebservice webService)
        {
            // The failure shows as an empty result; the web service's error is not read here.
            HandleResult(new CMSList());
        }
    }
}
