/*
 * Shows one row of a data list as a scrolling detail screen. LoadView puts a scroll view under the
 * layout template, and ViewDidLoad must point `layout` at that template before
 * ApplicationItemDidUpdate runs, because the update writes `layout.DataObject`.
 * ApplicationItemDidUpdate reads the share, route and checkout settings from the application item.
 * UpdateFromApplicationItem then picks the row, builds the layout string (the list's detail
 * template, or one label per field) and calls UpdateForm. UpdateForm rebuilds the form only when
 * that string changed, and then looks up the share, route and checkout buttons again.
 * Next/previous targets are detail items built for the neighbouring entries of the rows passed in
 * through Rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using UIKit;
using Foundation;
using ObjCRuntime;
using CoreGraphics;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;

using Valvonix.Lib.Ui;
using Newtonsoft.Json.Serialization;
using Pelvedor.Scripting;
using Pelvedor.DataModel;
using ApplicationItemType = Pelvedor.ApplicationItemType;
using MessageUI;

namespace Pelvedor.Widgets.DataList
{
	[WidgetAttribute("Screen", 0, "screen")]
	[WidgetAttribute("LijstDetail", 0, "LijstDetail")]
	[Preserve(AllMembers = true)]
	partial class DLDetailController : WidgetBase, ISupportsLiveUpdate, IAMNextPrevious, IAMUpdateable
	{
		#region template fields

		/// <summary>
		/// DetailLayout fills {0} with one label per field of the row; a row with fields Title and
		/// Date gives two labels inside the vertical container.
		/// </summary>
		internal const string DefaultDetailTemplate = "<container direction=\"vertical\">  {0}  </container>" ;

		/// <summary>
		/// Keys looked up on the application item; ApplicationItemDidUpdate reads the share and
		/// enable settings by these names.
		/// </summary>
		internal const string TemplateProperty = "template" ;
		internal const string ShareTemplateProperty = "ShareTemplate" ;
		internal const string ShareImageFieldProperty = "ShareImageField" ;
		internal const string IsNavigateToLocationEnabledProperty = "IsNavigateToLocationEnabled" ;
		internal const string IsCheckoutEnabledProperty = "IsCheckoutEnabled" ;
		internal const string LatitudeFieldProperty = "LatitudeField" ;
		internal const string LongitudeFieldProperty = "LongitudeField" ;
		protected LayoutTemplate layout ;
		/// <summary>
		/// Const fields may be used before their textual declaration, so the checkout and event
		/// keys declared further down can be listed here.
		/// </summary>
		private readonly static string[] templateKeys =
			new string[] { TemplateProperty, ShareTemplateProperty, ShareImageFieldProperty
				, IsNavigateToLocationEnabledProperty, IsCheckoutEnabledProperty ,LatitudeFieldProperty
				,LongitudeFieldProperty,CheckoutProductTitleProperty,CheckoutProductDescriptionProperty
				,CheckoutProductImageProperty,CheckoutProductPriceProperty,EventNameProperty,EventDescriptionProperty
				,EventStartDateProperty,EventEndDateProperty,EventLocationProperty,EventUrlProperty } ;

		/// <summary>
		/// The list's detail template, or the DetailTemplateError marker when the list has none;
		/// DetailLayout treats both an empty value and the marker as no template.
		/// </summary>
		protected string template ;
		/// <summary>
		/// The rows shown: the whole list when it has zero or one entry, else a one-element
		/// collection of the matched entry; CurrentItem is its first element.
		/// </summary>
		private ReadOnlyCollection<CMSListContent> collection ;
		private TextTemplate shareTemplate ;
		/// <summary>
		/// Set when UpdateForm rebuilds the form from a changed layout string.
		/// </summary>
		private bool shouldInitScript ;
		private bool hasCustomShareButton ;
		private string customShareButtonIdentifier ;
		private static Regex imgSrcRegex ;
		/// <summary>
		/// The share button is hidden whenever this is false, in UpdateForm, UpdateShareButton and
		/// after a detail page download.
		/// </summary>
		internal override bool IsSharingEnabled { get { return shareTemplate != null || hasCustomShareButton ; } }

		/// <summary>
		/// Setting this creates the maps helper on first use through its Lazy wrapper.
		/// </summary>
		internal virtual bool IsNavigateToLocationEnabled { set { mapsController.Value.SetEnabled(value); } }

		internal virtual bool IsCheckoutEnabled {
		   
			// Setting this creates the product helper on first use.
			set {productDetailController.Value.SetEnabled( value ); }

		}

		internal virtual bool IsSaveEventEnabled { set { eventDetailController.Value.SetEnabled(value); } }

		/// <summary>
		/// These forward to the helper controllers; reading any of them creates that helper.
		/// </summary>
		internal virtual string CheckoutProductTitleField { get { return productDetailController.Value.ProductTitleField; } }
		internal virtual string CheckoutProductDescriptionField { get { return productDetailController.Value.ProductDescriptionField; } }
		internal virtual string CheckoutProductImageField { get { return productDetailController.Value.ProductImageField; } }
		internal virtual string CheckoutProductPriceField { get { return productDetailController.Value.ProductPriceField; } }
		internal virtual string EventNameField { get { return eventDetailController.Value.EventNameField; } }
		internal virtual string EventStartDateField { get { return eventDetailController.Value.EventStartDateField; } }
		internal virtual string EventEndDateField { get { return eventDetailController.Value.EventEndDateField; } }
		internal virtual string EventLocationField { get { return eventDetailController.Value.EventLocationField; } }
		internal virtual string EventUrlField { get { return eventDetailController.Value.EventUrlField; } }
		internal virtual string EventDescriptionField { get { return eventDetailController.Value.EventDescriptionField; } }
		#endregion

		UIButton btnAddToCart;
		UIButton btnShare;
		UIButton btnNavigateToLocation;
		UIButton btnSaveEvent;
		DWLinearLayout linAdditionalButtons;
		nfloat previousScrollOffset;

		internal override void CleanUp()
		{
			base.CleanUp();
		}

		private void HandleAddToCartButtonClicked(object sender, EventArgs e)
		{
			AddToCart();
		}

		/// <summary>
		/// Runs only when the first shown row has no detail template of its own. The list's
		/// DetailTemplate is set to the error marker before the download starts. A second call,
		/// during the download or after it failed, therefore returns at the marker check instead of
		/// downloading again.
		/// </summary>
		private void HandleFrameLayoutSizeChanged(AMSize newSize)
		{
			if (CurrentCollection != null && 
			    CurrentCollection.Count > 0 && 
			    !(CurrentCollection[0] as CMSListContent).StatusOfContent.HasFlag(CMSListContent.ContentStatus.HasDetailTemplate))
			{
				var dataSource = ApplicationItem.DataSource;
				var currentItem = CurrentCollection[0] as CMSListContent;
				if (dataSource == null || dataSource.CMSList == null
					|| currentItem == null)
				{
					return;
				}
				if (dataSource.CMSList.DetailTemplate == CMSList.DetailTemplateError)
					return;
				dataSource.CMSList.DetailTemplate = CMSList.DetailTemplateError;

				// load HTML file from the server and save it for future use
				var targetPath = System.IO.Path.Combine(Environment.LocalHTMLCacheFolder, 
				                                        string.Concat(ApplicationItem.Id, ".html"));

				// File.Copy does not overwrite, so an earlier cached page is removed first;
				// otherwise the copy in the download callback would throw.
				if (System.IO.File.Exists(targetPath))
					System.IO.File.Delete(targetPath);

				// The session's completion handler runs off the main thread. The downloaded file
				// at `location` only exists while the handler runs, so it is copied to the cache
				// there.
				var client = NSUrlSession.SharedSession.CreateDownloadTask(
					new NSUrlRequest(NSUrl.FromString(DLController.GetUri(new Uri(Environment.LocalPath), currentItem.UrlDetail).AbsoluteUri)),
					(NSUrl location, NSUrlResponse response, NSError error) =>
					{
						// Only an error-free text response is kept; any other result leaves the
						// error marker set, so no new download is tried.
						if (error == null && response.MimeType.IndexOf("text", StringComparison.OrdinalIgnoreCase) >= 0)
						{
							System.IO.File.Copy(location.Path, targetPath);
							var detailTemplate = System.IO.File.ReadAllText(targetPath);
							// The template and the views are changed on the main thread, as UIKit
							// requires.
							InvokeOnMainThread(() =>
							{
								dataSource.CMSList.DetailTemplate = detailTemplate;
								// Redraws the form without scrolling back to the top.
								UpdateForm(false);
								if (btnShare != null)
									btnShare.Hidden = !IsSharingEnabled;
							});
						}
					});
				// Download tasks start suspended; Resume starts the request.
				client.Resume();
			}
		}

		#region Assignment of buttons

		private void HandleShareButtonClicked(object sender, EventArgs e)
		{
			Share();
		}

		void HandleNavigateToLocationButtonClicked(object sender, EventArgs e)
		{
			NavigateToLocation();
		}

		void HandleSaveEventButtonClicked(object sender, EventArgs e)
		{
			SaveEvent();
		}

		/// <summary>
		/// Every button update ends here. All is also true when the container has no subviews, so
		/// an empty container is hidden. A button at Alpha 0 counts as hidden.
		/// </summary>
		void HideButtonContainerWhenEmpty()
		{
			if (linAdditionalButtons.Subviews.All(subview => subview.Hidden || subview.Alpha == 0))
			{
				linAdditionalButtons.Alpha = 0;
				linAdditionalButtons.Hidden = true;
			}
			else
			{
				linAdditionalButtons.Hidden = false;
				linAdditionalButtons.Alpha = 1;
			}
		}

		#endregion

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// we have to assign the frame layout here in order to update the locations, because the title bar can 
			// be applied after the page was loaded.
			layout = frameLayout;
			// Lets the layout read its environment from this screen.
			layout.RegisterEnvironment(IAMUpdateableEnvironment);

			// Needs `layout` set on the line above, because UpdateFromApplicationItem writes
			// `layout.DataObject`.
			ApplicationItemDidUpdate(true, false);

			DataListLayoutTemplate.AddExtensions();

			// setup detail and fullscreen scroll listener

			if (Setup == WidgetSetup.Detail)
			{
				AttachScrollListener();
				// initial animation of the right button
				base.ScrollViewDidScroll(new Valvonix.Lib.Ui.Widget.ScrollViewDidScrollArgs());
			}

			// trigger analytics if this is not a fullscreen view with a next/prev navigation
			var nextPrevious = this as IAMNextPrevious;
			// This class implements IAMNextPrevious, so the cast never yields null. Analytics
			// start here only when neither a previous nor a next target exists.
			if (nextPrevious == null || (PreviousTarget == null && NextTarget == null))
				PulseAnalyticsStart();
		}

		/// <summary>
		/// Called from ViewDidLoad and from every ViewDidAppear; removing the handler before adding
		/// it keeps a single subscription.
		/// </summary>
		void AttachScrollListener()
		{
			scrollView.ScrollEnabled = true;
			scrollView.Scrolled -= HandleScrollViewDidScroll;
			scrollView.Scrolled += HandleScrollViewDidScroll;
		}

		void HandleScrollViewDidScroll(object sender, EventArgs e)
		{
			base.ScrollViewDidScroll(new Valvonix.Lib.Ui.Widget.ScrollViewDidScrollArgs());
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			AttachScrollListener();
		}

		public override void ViewWillDisappear(bool animated)
		{
			// Stops analytics before the base class handles the disappearance; PulseAnalyticsStop
			// tracks the end of the detail action that PulseAnalyticsStart began.
			PulseAnalyticsStop();
			base.ViewWillDisappear(animated);
		}

		public override void DidRotate(UIInterfaceOrientation fromInterfaceOrientation)
		{
			base.DidRotate(fromInterfaceOrientation);
			// `layout` is only set in ViewDidLoad, so a rotation before then does nothing.
			if (layout == null)
				return;

			if (frameLayout != null)
			{
				// Clamps the scroll offset to the current frame, then lays the form out again at
				// its width.
				_updateScrollViewOffset(frameLayout.Frame);
				layout.LayoutTemplate(frameLayout.Frame.Width.Value);
				if (layout is IExtendedLayoutTemplate)
					((IExtendedLayoutTemplate)layout).UpdateScrollView();
			}
		}

		/// <summary>
		/// A live update puts the new data object into the layout, reads the settings again and
		/// shows the item's row.
		/// </summary>
		public void PerformUpdate(ApplicationItem target, PropertyBag changes)
		{
			layout.DataObject = target.DataSource.DataObject;
			ApplicationItemDidUpdate(true, true);
		}

		/// <summary>
		/// Only image-list and document-list controllers get the new item; any other controller
		/// type is left unchanged.
		/// </summary>
		internal static void RefreshChild(UIViewController controller, ApplicationItem item)
		{
			var imageListController = controller as DLImageViewController;
			if (imageListController != null)
			{
				imageListController.ApplicationItem = item;
				return;
			}
			var documentListController = controller as DLDocumentListController;
			if (documentListController != null)
				documentListController.ApplicationItem = item;
		}

		public virtual IList CurrentCollection
		{
			get
			{
				return collection;
			}
		}

		public virtual object CurrentItem
		{
			get
			{
				// Null when no row was picked yet; otherwise the single shown row, or the first of
				// a list of at most one.
				return collection == null ? null : collection.FirstOrDefault();
			}
		}

		protected virtual TextTemplate ShareTemplate
		{
			get
			{
				return shareTemplate;
			}
		}

		protected virtual string ShareImageField
		{
			set
			{
				shareImageField = value;
			}
		}

		protected virtual string ShareUrlField
		{
			set
			{
				shareUrlField = value;
			}
		}

		#region Checkout Button Methods

		/// <summary>
		/// The checkout button is looked up anew on each form update because ResetNamedElements
		/// drops it when the form is rebuilt. It is enabled when the product helper is enabled and
		/// a data source exists, and either the item is a DLMenuItemDetail or the first shown row
		/// is a list entry whose list has checkout.
		/// </summary>
		protected virtual void SetupAddToCartButton()
		{
			var addToCartBtn = frameLayout.GetNamedElement(ProductDetailController.CheckoutButtonName) as LDButtonModel;
			if (addToCartBtn != null) // checkout button available
			{
				btnAddToCart = frameLayout.NamedControls[ProductDetailController.CheckoutButtonName] as UIButton;
				// The button's Tag carries the id of its model element.
				btnAddToCart.Tag = addToCartBtn.ControlId;
				// completely remove touch up inside
				btnAddToCart.RemoveTarget(null, null, UIControlEvent.TouchUpInside);
				btnAddToCart.TouchUpInside += HandleAddToCartButtonClicked;
				DLDataContainer container = ApplicationItem.DataSource ;
				var cartEnabled = productDetailController.Value.IsEnabled && container != null 
					&& (ApplicationItem.Type == ApplicationItemType.DLMenuItemDetail 
					    || (CurrentCollection != null && CurrentCollection.Count > 0 && CurrentCollection[0] is CMSListContent && container.CMSList.HasCheckout)) ;
				UpdateCheckoutButton(cartEnabled);
			}			
		}

		/// <summary>
		/// The button is hidden and disabled together, then the container is checked for visible
		/// buttons.
		/// </summary>
		void UpdateCheckoutButton(bool isCheckoutAvailable)
		{
			if (btnAddToCart != null)
			{
				btnAddToCart.Enabled = isCheckoutAvailable;
				btnAddToCart.Hidden = !isCheckoutAvailable;
			}
			
			HideButtonContainerWhenEmpty();
		}

		#endregion

		#region Route Button Methods

		/// <summary>
		/// The route button is shown only for exactly one shown row, when the maps helper is
		/// enabled and says the row can be routed to.
		/// </summary>
		void SetupNavigateToButton()
		{
			var addToRouteBtn = frameLayout.GetNamedElement(MapsDetailController.RoutesButtonName) as LDButtonModel;
			if (addToRouteBtn != null) // route button available
			{
				btnNavigateToLocation = frameLayout.NamedControls["maps.buttonRoute"] as UIButton;
				btnNavigateToLocation.Tag = addToRouteBtn.ControlId;
				// completely remove touch up inside
				btnNavigateToLocation.RemoveTarget(null, null, UIControlEvent.TouchUpInside);
				btnNavigateToLocation.TouchUpInside += HandleNavigateToLocationButtonClicked;
				bool routeButtonEnabled = mapsController.Value.IsEnabled
				&& ApplicationItem.DataSource is DLDataContainer
				&& CurrentCollection != null
				&& CurrentCollection.Count == 1
				&& (CurrentCollection[0] is CMSListContent)
				&& mapsController.IsValueCreated
				&& mapsController.Value.ShouldRouteButtonBeVisibleForContent((CMSListContent)CurrentCollection[0]);
				UpdateNavigateToButton(routeButtonEnabled);
			}
		}

		void UpdateNavigateToButton(bool isNavigationAvailable)
		{
			if (btnNavigateToLocation != null)
			{
				btnNavigateToLocation.Enabled = isNavigationAvailable;
				btnNavigateToLocation.Hidden = !isNavigationAvailable;
			}

			HideButtonContainerWhenEmpty();
		}

		#endregion

		/// <summary>
		/// The container is checked again only when a share button exists.
		/// </summary>
		void UpdateShareButton()
		{
			if (btnShare != null)
			{
				btnShare.Hidden = !IsSharingEnabled;
				HideButtonContainerWhenEmpty();
			}
		}

		/// <summary>
		/// Hides and disables the save-event button together; nothing changes when there is no such
		/// button.
		/// </summary>
		void UpdateSaveEventButton(bool isDateAvailable)
		{
			if (btnSaveEvent != null)
			{
				btnSaveEvent.Enabled = isDateAvailable;
				btnSaveEvent.Hidden = !isDateAvailable;
				HideButtonContainerWhenEmpty();
			}
		}

		void ScrollToTop()
		{
			if (scrollView != null)
				scrollView.SetContentOffset(new CGPoint(0, 0), true);
		}

		/// <summary>
		/// `layout` here is the layout string, not the field; null means the string stored in the
		/// layout template. The variable store is refreshed with the row's JSON (null when there is
		/// none) before the form is built.
		/// </summary>
		protected virtual void UpdateForm(bool scrollToTop = true, string layout = null)
		{
			layout = layout ?? this.layout.StringRepresentation;
			var item = CurrentItem as DMActionBase;
			var json = item == null || item.CMSContent == null || item.CMSContent.Item == null ? null : item.CMSContent.Item.ToString();
			variableStore.UpdateStore(json, UpdateValue);

			if (frameLayout.NeedUpdateString(layout))
			{
				// Clearing the button references before SetupFromString keeps them from pointing
				// at controls of the old form.
				ResetNamedElements();
				frameLayout.SetupFromString(layout, updateValue: UpdateValue);
				shouldInitScript = true;
			}
			// Values are pushed into the form on every call, even when the structure was kept.
			frameLayout.UpdateString(layout, UpdateValue);

			// hide share button if sharing is disabled
			if (btnShare != null)
			{
				// Alpha goes back to 1 because HideButtonContainerWhenEmpty treats a subview at
				// Alpha 0 as hidden.
				btnShare.Alpha = 1;
				btnShare.Hidden = !IsSharingEnabled ;
			}

			UpdateShareButton();

			// Both buttons are set up after the form exists, since they are found among its named
			// controls.
			SetupNavigateToButton();
			SetupAddToCartButton();

			if (scrollToTop)
				ScrollToTop();
		}

		#region Populating the detail page with data


		public void UpdateFromApplicationItem(ApplicationItem newItem)
		{
			DLDataContainer detailSource;

			// With a data source, it is updated and the data it produced at index 0 is used, or an
			// empty list when it produced none. Without one, a new container over an empty list is
			// used.
			var ds = newItem.DataSource as IDataSource;
			if (ds != null)
			{
				ds.Update();
				if (ds.ProducedDataAt(0) == null)
					detailSource = new DLDataContainer { DataObject = new CMSList() };
				else
					detailSource = ds.ProducedDataAt(0) as DLDataContainer;
			}
			else
			{
				detailSource = newItem.DataSource ?? new DLDataContainer { DataObject = new CMSList() };
				detailSource.Update();
			}

			// With more than one entry, the one shown is the entry whose name equals the title of
			// the top page in the navigation stack; First throws if none matches. An empty list
			// is shown empty.
			if (detailSource.CMSList.AsReadOnly().Count <= 1)
				collection = detailSource.CMSList.AsReadOnly();
			else
			{
				// The title of the last page on the app delegate's navigation stack names the
				// entry to show.
				var item = (UIApplication.SharedApplication.Delegate as AppDelegate).PageNavigationStack.Last.Value.NavigationItem;
				collection = new ReadOnlyCollection<CMSListContent>(new CMSListContent[] { detailSource.CMSList.AsReadOnly().First(a => a.Name == item.Title) });
			}

			// A list without a detail template gets the error marker, and DetailLayout then
			// generates labels.
			template = detailSource.CMSList.DetailTemplate ?? CMSList.DetailTemplateError;
			layout.DataObject = CurrentItem;
			// DetailLayout reads CurrentItem, which the new collection already set; without a
			// template, a row with fields A and B gives a container of two labels.
			layout.StringRepresentation = DetailLayout();
			// The script manager is told that the row at index 0 is current.
			if (CurrentCollection is ReadOnlyCollection<CMSListContent>)
				scriptManager.Value.UpdateCurrentItem((ReadOnlyCollection<CMSListContent>)CurrentCollection, 0);
			UpdateForm();

			// Jumps to the top at once, besides the animated scroll UpdateForm starts.
			scrollView.ContentOffset = new CoreGraphics.CGPoint(0, 0);
		}

		#endregion

		#region Analytics

		/// <summary>
		/// The page is tracked only when the form has an LDHeaderModel named header. The event
		/// label joins the list id and the row id; list 12 and row 7 give "12_7".
		/// </summary>
		void PulseAnalyticsStop()
		{
			// track page level
			var header = Header as LDHeaderModel;
			if (header != null)
				AnalyticsTracker.TrackForApplicationItem(ApplicationItem);

			var lItem = CurrentItem as CMSListContent;
			var ds = ApplicationItem.DataSource;
			if (lItem != null && ds != null && ds.CMSList != null)
			{
				// track event sent (by detail page)
				if (ds != null)
					AnalyticsTracker.TrackEntityEvent("AppOpenCmsDetail", eventLabel: string.Concat(ds.CMSList.Id, "_", lItem.Id));

				// track element action
				AnalyticsTracker.TrackEntityElementAction("detail", lItem.Id, UIGestureRecognizerState.Ended);
			}
		}

		/// <summary>
		/// Tracks the start of the detail action; PulseAnalyticsStop tracks its end with the same
		/// "detail" action and row id.
		/// </summary>
		void PulseAnalyticsStart()
		{
			// track element action
			var lItem = CurrentItem as CMSListContent;
			if (lItem != null)
				AnalyticsTracker.TrackEntityElementAction("detail", lItem.Id, UIGestureRecognizerState.Began);
		}
		#endregion

		#region Sharing

		/// <summary>
		/// The share is tracked for the row before the base class shares.
		/// </summary>
		internal override void Share()
		{
			// track element action
			var lItem = CurrentItem as CMSListContent;
			if (lItem != null)
				AnalyticsTracker.TrackEntityElementAction("detailShare", lItem.Id, UIGestureRecognizerState.Ended);

			base.Share();
		}

		#endregion

		#region Detail form

		internal const string CheckoutProductTitleProperty = "CheckoutProductTitleField" ;
		internal const string CheckoutProductDescriptionProperty = "CheckoutProductDescriptionField" ;
		internal const string CheckoutProductImageProperty = "CheckoutProductImageField" ;
		internal const string CheckoutProductPriceProperty = "CheckoutProductPriceField" ;
		internal const string EventNameProperty = "EventNameField" ;
		internal const string EventDescriptionProperty = "EventDescriptionField" ;
		internal const string EventStartDateProperty = "EventStartDateField" ;
		internal const string EventEndDateProperty = "EventEndDateField" ;
		internal const string EventLocationProperty = "EventLocationField" ;
		internal const string EventUrlProperty = "EventUrlField" ;

		/// <summary>
		/// Created with the controller; LoadView gives it the scroll view as container, and
		/// ViewDidLoad makes `layout` point at it.
		/// </summary>
		protected readonly DataListLayoutTemplate frameLayout = new DataListLayoutTemplate();
		protected UIScrollView scrollView;
		/// <summary>
		/// The helpers are created on the first read of Value, so screens that never use a feature
		/// never build its helper.
		/// </summary>
		private readonly Lazy<ProductDetailController> productDetailController = new Lazy<ProductDetailController>();
		private readonly Lazy<MapsDetailController> mapsController = new Lazy<MapsDetailController>();
		private readonly Lazy<EventDetailController> eventDetailController = new Lazy<EventDetailController>();
		/// <summary>
		/// Built in each constructor because its factory needs `this`; both constructors set it the
		/// same way.
		/// </summary>
		private readonly Lazy<DetailScriptManager> scriptManager;
		private readonly VariableStore variableStore = new VariableStore();
		private string shareImageField;
		private string shareUrlField;
		/// <summary>
		/// The rows next/previous move along, set through Rows before Initialize is called.
		/// </summary>
		private IList<CMSListContent> rows;
		private ApplicationItem previousTarget;
		private ApplicationItem nextTarget;

		public DLDetailController()
		{
			scriptManager = new Lazy<DetailScriptManager>(() => new DetailScriptManager(this));
			// Detail is the default, so ViewDidLoad attaches the scroll listener unless Setup is
			// changed first.
			Setup = WidgetSetup.Detail;
		}

		/// <summary>
		/// How the screen is shown; a detail page follows the scroll of its form.
		/// </summary>
		internal WidgetSetup Setup { get; set; }

		/// <summary>
		/// The element of the form named "header", when the form has one.
		/// </summary>
		internal object Header
		{
			// PulseAnalyticsStop tracks the page only when this element is an LDHeaderModel.
			get { return frameLayout.GetNamedElement("header"); }
		}

		/// <summary>
		/// The screen the layout reads its environment from.
		/// </summary>
		internal IAMUpdateable IAMUpdateableEnvironment
		{
			get { return this; }
		}

		/// <summary>
		/// The rows next/previous move along; the row shown is one of them.
		/// </summary>
		internal IList<CMSListContent> Rows
		{
			set { rows = value; }
		}

		/// <summary>
		/// Both targets stay null until Initialize finds neighbouring rows.
		/// </summary>
		internal ApplicationItem PreviousTarget
		{
			get { return previousTarget; }
		}

		internal ApplicationItem NextTarget
		{
			get { return nextTarget; }
		}

		/// <summary>
		/// The scroll view is made here, before ViewDidLoad, so the form, DidRotate and ScrollToTop
		/// have a view to work with.
		/// </summary>
		public override void LoadView()
		{
			base.LoadView();
			// The form scrolls inside the screen.
			scrollView = new UIScrollView(View.Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
			View.AddSubview(scrollView);
			frameLayout.Container = scrollView;
		}

		/// <summary>
		/// Reads the screen's settings from its item, then shows the item's row.
		/// </summary>
		void ApplicationItemDidUpdate(bool readSettings, bool animated)
		{
			var item = ApplicationItem;
			if (item == null)
				return;
			if (readSettings)
			{
				var share = item[ShareTemplateProperty];
				shareTemplate = String.IsNullOrEmpty(share) ? null : new TextTemplate(share);
				ShareImageField = item[ShareImageFieldProperty];
				// Missing or unreadable values switch a feature off; see IsTrue.
				IsNavigateToLocationEnabled = IsTrue(item[IsNavigateToLocationEnabledProperty]);
				IsCheckoutEnabled = IsTrue(item[IsCheckoutEnabledProperty]);
			}
			UpdateFromApplicationItem(item);
		}

		/// <summary>
		/// Boolean.TryParse ignores case, so "True" and "true" give true, while null, "", "1" and
		/// "yes" give false.
		/// </summary>
		static bool IsTrue(string value)
		{
			bool result;
			return Boolean.TryParse(value, out result) && result;
		}

		/// <summary>
		/// The layout of the row: the list's detail template, else one label for each of the row's
		/// fields in the default template.
		/// </summary>
		string DetailLayout()
		{
			// The error marker counts as no template, like an empty one.
			if (!String.IsNullOrEmpty(template) && template != CMSList.DetailTemplateError)
				return template;
			var row = CurrentItem as CMSListContent;
			var fields = row == null ? Enumerable.Empty<string>() : row.FieldNames;
			// Field names are escaped for the markup; a field named a&b becomes a&amp;b in the
			// label.
			return String.Format(DefaultDetailTemplate, String.Concat(fields.Select(field => "<label field=\"" + System.Security.SecurityElement.Escape(field) + "\"/>")));
		}

		/// <summary>
		/// A value of the form changed: the screen's script knows it by its name.
		/// </summary>
		void UpdateValue(string name, object value)
		{
			// Without a script, or for an unnamed value, nothing is recorded.
			if (Script != null && !String.IsNullOrEmpty(name))
				Script.AddVariable(name, value);
		}

		void ResetNamedElements()
		{
			// The share button and the button container are kept; only the buttons looked up by
			// name are dropped.
			btnAddToCart = null;
			btnNavigateToLocation = null;
			btnSaveEvent = null;
			frameLayout.NamedControls.Clear();
		}

		/// <summary>
		/// Keeps the scroll offset inside the form after its frame changed.
		/// </summary>
		void _updateScrollViewOffset(CGRect frame)
		{
			// A frame 800 high in a view 600 high gives a limit of 200, so an offset of 350
			// becomes 200. A form shorter than the view gives 0.
			scrollView.ContentSize = frame.Size;
			var maxY = (nfloat)Math.Max(0, (double)(frame.Height - scrollView.Bounds.Height));
			if (scrollView.ContentOffset.Y > maxY)
				scrollView.ContentOffset = new CGPoint(scrollView.ContentOffset.X, maxY);
		}

		/// <summary>
		/// Each action works only when the current item is a list entry; otherwise it does nothing.
		/// </summary>
		void AddToCart()
		{
			var row = CurrentItem as CMSListContent;
			if (row != null)
				productDetailController.Value.AddToCart(row);
		}

		void NavigateToLocation()
		{
			var row = CurrentItem as CMSListContent;
			// Opens the route address the maps helper builds for the row.
			if (row != null)
				ShowLink(mapsController.Value.RouteUrl(row));
		}

		void SaveEvent()
		{
			var row = CurrentItem as CMSListContent;
			if (row != null)
				eventDetailController.Value.SaveEvent(row);
		}

		/// <summary>
		/// The item a detail screen shows the row with: the list's detail widget and template, and the
		/// row as its data.
		/// </summary>
		internal static ApplicationItem DetailItemOf(ApplicationItem list, CMSListContent row)
		{
			// The row becomes a one-entry list carrying the parent list's detail template. Each
			// call makes a new Guid, so the same row gives a different item each time.
			var content = new CMSList { row };
			content.DetailTemplate = list[DLController.DetailTemplateProperty];
			// Without a DetailWidget setting, the item uses "LijstDetail", a name this class is
			// registered under.
			var item = new ApplicationItem(Guid.NewGuid(), row.Name, list.Id) { Name = row.Name, Widget = list["DetailWidget"] ?? "LijstDetail", Visible = true, Parent = list };
			item.SetStyle(list.Style);
			item.DataObject = row;
			// The container has no web service, so its updates read the one-entry list.
			item.DataSource = new DLDataContainer(null, item) { DataObject = content };
			return item;
		}

		#endregion

		#region IAMNextPrevious navigation

		public event EventHandler DidFinishFetchingItems;

		/// <summary>
		/// Makes the item's row the current one; the items before and after it are those of the
		/// neighbouring rows.
		/// </summary>
		public void Initialize(ApplicationItem item)
		{
			// For rows [r0, r1, r2] and the item's row r1, `at` is 1, so previous is built from r0
			// and next from r2. For r0 there is no previous. A row not found, or no rows, gives -1
			// and no targets, and the `at >= 0` test keeps rows.Count from being read.
			var row = item == null ? null : item.DataObject as CMSListContent;
			int at = rows == null || row == null ? -1 : rows.IndexOf(row);
			var list = item == null ? null : item.Parent;
			previousTarget = at > 0 && list != null ? DetailItemOf(list, rows[at - 1]) : null;
			nextTarget = at >= 0 && at + 1 < rows.Count && list != null ? DetailItemOf(list, rows[at + 1]) : null;
			// The event is raised even when no neighbour was found.
			var handler = DidFinishFetchingItems;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		ApplicationItem IAMNextPrevious.Next
		{
			get { return NextTarget; }
		}

		ApplicationItem IAMNextPrevious.Previous
		{
			get { return PreviousTarget; }
		}

		#endregion

		/// <summary>
		/// Used when the native side creates the managed object; it sets up the same script manager
		/// and Setup as the default constructor.
		/// </summary>
		public DLDetailController(IntPtr ptr) : base(ptr)
		{
			scriptManager = new Lazy<DetailScriptManager>(() => new DetailScriptManager(this));
			Setup = WidgetSetup.Detail;
		}
	}
}
