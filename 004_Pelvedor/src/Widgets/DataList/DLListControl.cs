/*
 * Shows a data list as a single table of rows, with a header view, an empty-set view and
 * pull-to-refresh. When data changes, HandleDataChanged flattens the active data's groups into one
 * row list, builds a DLListTableViewSource over it and reloads the table, which is created the
 * first time it is used. Selecting a row sets the current item on the data containers before
 * ItemSelected listeners run. The delete delegates are kept in fields so that each newly built
 * source receives them, and SelectItem and SelectDetail map items back to rows through whichever
 * source is current.
 */
using CoreGraphics;
using Foundation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UIKit;
using ObjCRuntime;
using Pelvedor.Controls;
using System.Threading;

namespace Pelvedor.Widgets.DataList {
	[Preserve (AllMembers = true)]
	internal class DLListControl : DLControl, ISelectActiveItem, ISplitMaster, ILayoutTemplateControl {
		protected UITableViewSource tableViewSource;
		protected DWTemplateViewHolder heightMeasureHolder;
		protected UIView emptyView;
		protected bool showLoadMoreIndicator;
		protected Mutex mut = new Mutex();

		#region statics

		/// <summary>
		/// The {0} marks where a data field name goes; each row is one label that fills the width,
		/// wraps its text and is at least 44 high.
		/// </summary>
		internal const string DefaultTemplate = @"<container direction=""vertical"">" +
				"   <label data-field=\"{0}\" margin=\"5\" height=\"wrap_content\" min-height=\"44\" width=\"fill_parent\">"
				+ "</label>" +
				"</container>";

		#endregion

		/// <summary>
		/// Holds the same source object as tableViewSource after SetupTableViewSource; row lookups
		/// in IndexOf, SelectItem and SelectDetail go through this field.
		/// </summary>
		protected System.TableViewSource<CMSListContent> usedTableViewSource;
		UIView topImage;

		bool selectDetail;
		private string reuseCellIdentifier;
		UIView _headerView;

		System.Threading.Timer iPadDetailViewUpdateTimer;

		public UIView TopImage {
			set {
				// Assigning the view sets it as the table header straight away; assigning null
				// leaves the current header in place.
				topImage = value;
				UpdateTopImage ();
			}
		}

		/// <summary>
		/// The top image, when there is one, heads the table.
		/// </summary>
		void UpdateTopImage ()
		{
			if (topImage != null)
				TableViewHeader = topImage;
		}

		/// <summary>
		/// The list has no size of its own: it fills its container.
		/// </summary>
		public System.Drawing.AMSize? DeclaredSize => null;

		public UIView HeaderView {
			set {
			}
		}

		internal override Func<System.Threading.Tasks.Task> CreatePullToRefreshTask {
			set {
				// A pull runs the list's refresh; the refresh view closes when it has finished.
				TableView.CreatePullToRefreshTask = async () => {
					await value ();
					TableView.EndPullToRefresh ();
				};
			}
		}

		internal DLListControl (DLSettings settings)
			: base (settings)
		{
		}

		internal DLListControl ()
			: base ()
		{

		}

		internal DLListControl (CGRect frame)
			: base (frame)
		{

		}

		internal DLListControl (CGRect frame, DLDataContainer dataContainer, Style style)
			: base (frame, dataContainer, style)
		{
		}

		internal DLListControl (CGRect frame, DLDataContainer dataContainer)
			: base (frame, dataContainer)
		{

		}

		internal DLListControl (nint ptr)
			: base (ptr)
		{
		}

		protected virtual void BindCellData (LayoutTemplate template, CMSListContent obj)
		{
			
		}

		/// <summary>
		/// Only thumbnail sources react. When the default image is back, the header is rebuilt, and
		/// the empty view is removed first so it can be rebuilt afterwards.
		/// </summary>
		void OnHeaderImageChanged (object sender, bool isNotDefaultImage)
		{
			if (tableViewSource is ThumbTableViewSource<CMSListContent>) {
				
				RemoveEmptyView ();

				if (!isNotDefaultImage) {
					SetTableViewHeader ();
				}

				UpdateEmptyView ();
			}
		}

		protected virtual void SetTableViewHeader ()
		{
		}

		internal virtual void DrawCell (CMSListContent item, UITableViewCell cell, NSIndexPath indexPath)
		{
		}

		internal virtual void DidSelectRow (CMSListContent item, NSIndexPath indexPath)
		{
			// The chosen row becomes the current row of the data shown and of the list's item's data.
			if (DataContainer != null)
				DataContainer.Current = item;
			if (DataSource != null && DataSource.Item != null && DataSource.Item.DataSource != null)
				DataSource.Item.DataSource.Current = item;
		}
			
		/// <summary>
		/// Groups are joined in order: groups [a, b] and [c] give rows [a, b, c]. Each call
		/// replaces the previous source, so any earlier per-source state is dropped.
		/// </summary>
		internal virtual void SetupTableViewSource ()
		{
			// One flat list of the active data's groups, shown in the control's table.
			var rows = new List<CMSListContent> ();
			if (ActiveData != null) {
				foreach (var group in ActiveData)
					rows.AddRange (group);
			}
			var source = new DLListTableViewSource (rows, DrawCell);
			// The delete delegates come from the fields, so a delegate set before the source
			// existed still reaches it.
			source.OnDelete = deleteItemDelegate;
			source.CanDelete = canDeleteItemDelegate;
			// DidSelectRow runs first, so listeners of ItemSelected already see the item as
			// Current.
			source.OnSelect = (item, indexPath) => {
				DidSelectRow (item, indexPath);
				ItemSelected?.Invoke (item);
			};
			usedTableViewSource = source;
			tableViewSource = source;
			TableView.Source = source;
			TableView.ReloadData ();
			// A list with no rows shows the empty-set view over the table instead of a blank
			// table.
			if (rows.Count == 0)
				ShowEmptyView ();
			else
				HideEmptyView ();
		}

		PullToRefreshTableView tableView;

		/// <summary>
		/// The table of the rows, made on first use to fill the control; pulling it down refreshes
		/// the list.
		/// </summary>
		internal PullToRefreshTableView TableView {
			get {
				if (tableView == null) {
					// The table takes the control's bounds and flexible width and height, so it
					// keeps filling the control when the control is resized.
					tableView = new PullToRefreshTableView { Frame = Bounds };
					tableView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
					tableView.Initialize ();
					AddSubview (tableView);
				}
				return tableView;
			}
		}

		internal bool ShowScrollBar {
			set { TableView.ShowsVerticalScrollIndicator = value; }
		}

		internal UIView TableViewHeader {
			set { TableView.TableHeaderView = value; }
		}

		void DidScroll ()
		{
			// Asks the table for a fresh layout pass after its data has been replaced.
			TableView.SetNeedsLayout ();
		}

		void RemoveEmptyView ()
		{
			if (emptyView != null) {
				emptyView.RemoveFromSuperview ();
				emptyView = null;
			}
		}

		int IndexOf (CMSListContent item)
		{
			// Returns -1 when the current source is not a DLListTableViewSource; SelectRow then
			// does nothing.
			return usedTableViewSource is DLListTableViewSource ? ((DLListTableViewSource)usedTableViewSource).IndexOf (item) : -1;
		}

		void SelectRow (NSIndexPath index)
		{
			// Negative rows come from failed lookups and are skipped, leaving the current
			// selection as it is. The selection is made without animation and without scrolling.
			if (index.Row >= 0)
				TableView.SelectRow (index, false, UITableViewScrollPosition.None);
		}

		void DeselectRows ()
		{
			var selected = TableView.IndexPathForSelectedRow;
			if (selected != null)
				TableView.DeselectRow (selected, false);
		}

		void UpdateForColumnChange ()
		{
			SetupTableViewSource ();
		}

		internal override void NotifyScreenRotated ()
		{

		}

		bool isIndexerEnabled;
		internal bool IsIndexerEnabled {
			set {
			}
		}

		LayoutDefinition layoutDefinition;
		internal LayoutDefinition LayoutDefinition {
			set {
			}
		}

		int columns;
		internal int Columns {
			set {
			}
		}

		string emptyViewText;
		internal string EmptyViewText {
			set {
				emptyViewText = value;
			}
		}

		Action<CMSListContent> deleteItemDelegate;
		/// <summary>
		/// The delegate is kept for future sources and is also passed to the current source if it
		/// is a DLListTableViewSource.
		/// </summary>
		public Action<CMSListContent> DeleteItemDelegate {
			set {
				deleteItemDelegate = value;
				if (tableViewSource is DLListTableViewSource)
					((DLListTableViewSource)tableViewSource).OnDelete = value;
			}
		}

		Func<CMSListContent, bool> canDeleteItemDelegate;
		/// <summary>
		/// The same pattern as DeleteItemDelegate: stored for sources built later and applied at
		/// once to the current one.
		/// </summary>
		public Func<CMSListContent, bool> CanDeleteItemDelegate {
			set {
				canDeleteItemDelegate = value;
				if (tableViewSource is DLListTableViewSource)
					((DLListTableViewSource)tableViewSource).CanDelete = value;
			}
		}

		bool supportsTheme;
		internal bool SupportsTheme {
			set {
			}
		}

		protected virtual void ShowEmptyView ()
		{
			// The text comes from EmptyViewText. The view is brought to the front so that it
			// covers the table.
			EmptySetView.Text = emptyViewText;
			EmptySetView.IsHidden = false;
			BringSubviewToFront (EmptySetView);
		}

		protected virtual void HideEmptyView ()
		{
			EmptySetView.IsHidden = true;
		}

		protected override void SetupControl ()
		{
			// The table is created here if it does not exist yet, because ShowScrollBar reads
			// TableView.
			ShowScrollBar = false;

			// The table header starts as an empty view; SetTableViewHeader and the top image fill it.
			var header = new UIView ();
			// The header is stretched to the full screen width and keeps its own height.
			header.Frame = new CGRect (header.Frame.Location, new CGSize (UIScreen.MainScreen.Bounds.Width, header.Frame.Height));
			TableViewHeader = header;
		}

		protected override void HandleDataChanged ()
		{
			// The order matters: state first, then the rebuilt source and reload, then layout. The
			// top image is applied last so it stays the table header.
			UpdateVariableState ();
			SetupTableViewSource ();
			DidScroll ();

			UpdateTopImage ();
		}


		/// <summary>
		/// True when the control's navigation is the master side of a split view: its
		/// navigation controller sits in another container.
		/// </summary>
		bool IsMemberOfMasterNavigation {
			get { return NavigationController != null && NavigationController.ParentViewController != null; }
		}

		/// <summary>
		/// Opens the record as the detail of the list and returns the screen that shows it.
		/// </summary>
		UIViewController ShowDetailPage (CMSListContent item)
		{
			ItemSelected?.Invoke (item);
			return NavigationController?.TopViewController;
		}

		/// <summary>
		/// Selects an item so that its detail is shown. An empty object list ends it at once, as
		/// does a top screen that is not a list screen.
		/// </summary>
		void SelectDetail ()
		{

			// first ensure we have data to show
			if (DataContainer.ObjectList == null || DataContainer.ObjectList.Count == 0) {
				return;
			}
			UIViewController detail = null;
			// if not Master Navigation, select first item and we are done
			if (!IsMemberOfMasterNavigation) {
				if (!(NavigationController.TopViewController is IBaseListViewController)) {
					return;
				}
				if (NavigationController.TopViewController is IBaseListViewController && (NavigationController.TopViewController as IBaseListViewController).CurrentView == this) {
					// On an iPad, detail is still null here, so the first condition holds and the
					// method returns without selecting anything.
					if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad) {
						if (detail == null || UIInterfaceOrientation.Portrait == UIApplication.SharedApplication.StatusBarOrientation || UIInterfaceOrientation.PortraitUpsideDown == UIApplication.SharedApplication.StatusBarOrientation) {
							if (detail == null || UIInterfaceOrientation.Portrait == UIApplication.SharedApplication.StatusBarOrientation || UIInterfaceOrientation.PortraitUpsideDown == UIApplication.SharedApplication.StatusBarOrientation) {
								if (detail == null || UIInterfaceOrientation.Portrait == UIApplication.SharedApplication.StatusBarOrientation || UIInterfaceOrientation.PortraitUpsideDown == UIApplication.SharedApplication.StatusBarOrientation) {
									return;
								} else if (NavigationController.TopViewController.PresentedViewController != null) {
									return;
								}
							} else if (NavigationController.TopViewController.PresentedViewController != null) {
								return;
							}
						} else if (NavigationController.TopViewController.PresentedViewController != null) {
							return;
						}
					}
					var firstIndex = TableView.IndexPathForSelectedRow;
					// Uses the row already selected in the table if there is one; otherwise it
					// uses the first object. Only the fallback item is then selected in the table.
					var firstItem = firstIndex == null ? DataContainer.ObjectList [0] : ((DLListTableViewSource)usedTableViewSource).ItemForIndex (firstIndex);
					detail = ShowDetailPage (firstItem);
					if (firstIndex == null) {
						SelectItem (firstItem);
					}
					// With no detail screen returned, or in portrait, control falls through to the
					// block below, which opens and selects the first object.
					if (detail == null || UIInterfaceOrientation.Portrait == UIApplication.SharedApplication.StatusBarOrientation || UIInterfaceOrientation.PortraitUpsideDown == UIApplication.SharedApplication.StatusBarOrientation) {
					} else {
						return;
					}
				} else {
					if (NavigationController.TopViewController is IBaseListViewController == false) {
						return;
					}
				}
			}

			// Reached when there is master navigation, or after the branch above. It opens the
			// first object's detail and selects that object's row.
			if (NavigationController.TopViewController is IBaseListViewController && (NavigationController.TopViewController as IBaseListViewController).CurrentView == this) {
				var item = DataContainer.ObjectList [0];
				detail = ShowDetailPage (item);
				SelectItem (item);
				if (detail == null || UIInterfaceOrientation.Portrait == UIApplication.SharedApplication.StatusBarOrientation || UIInterfaceOrientation.PortraitUpsideDown == UIApplication.SharedApplication.StatusBarOrientation) {
				} else {
					return;
				}
			} else {
				if (NavigationController.TopViewController is IBaseListViewController == false) {
					return;
				}
			}
		}

		internal override void CleanUp ()
		{
			// References are cleared before the base cleanup runs. The timer is stopped before it
			// is disposed, so no callback is due once it is gone.
			emptyView = null;

			mut = null;

			usedTableViewSource = null;

			topImage = null;

			_headerView = null;

			if (iPadDetailViewUpdateTimer != null) {
				iPadDetailViewUpdateTimer.Change (Timeout.Infinite, Timeout.Infinite);
				iPadDetailViewUpdateTimer.Dispose ();
				iPadDetailViewUpdateTimer = null;
			}

			base.CleanUp ();
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
		}

		public override void ApplyTheme ()
		{
			base.ApplyTheme ();
		}

		public void SelectItem (CMSListContent item)
		{
			if (item != null) {
				NSIndexPath index;
				// Thumbnail and section sources resolve the row themselves. If they cannot, the
				// row is -1, which SelectRow ignores. A null item clears the selection instead.
				if (usedTableViewSource is ThumbTableViewSource<CMSListContent> || usedTableViewSource is SectionTableViewAdapter<CMSListContent, string, DWViewHolderCell>) {
					index = (usedTableViewSource as IPrivateTableViewSource)?.GetIndexForItem (item) ?? NSIndexPath.FromRowSection (-1, 0);
				} else {
					index = NSIndexPath.FromRowSection (IndexOf (item), 0);
				}
				SelectRow (index);
			} else {
				DeselectRows ();
			}
		}

		#region ISelectActiveItem
		#endregion
		#region ISplitMaster

		/// <summary>
		/// The list always reports that it can act as the master side of a split view.
		/// </summary>
		public bool CanBeMaster => true;

		public bool IsMaster {
			set {
			}
		}

		#endregion

		protected override void Initialize ()
		{
			// The owning DataList places the control in its view; here the data is bound and the
			// table set up.
			base.Initialize ();
		}

		void DataContainerUpdateFailed (object ex)
		{
			
		}

		void UpdateEmptyView ()
		{
			
		}

		internal override Environment.DataListView ViewType {
			get {
				// Identifies this control as the plain list view type.
				return Environment.DataListView.List;
			}
		}

		void MakeViewMaster ()
		{

		}

		string template;
		internal string Template {
			set {
			}
		}

		void HandleTemplateChanged ()
		{
			
		}

		string defaultTemplate;
		internal string FeaturedItemsTemplate {
			get {
				// IsFeaturedItemsEnabled is false and FeaturedItemsCount is 0, so this always
				// returns null. When both allow it, full-width columns gain a matching iPhone
				// span.
				if (IsFeaturedItemsEnabled && FeaturedItemsCount > 0) {
					return template.Replace ("col-span=\"12\"", "col-span=\"12\" col-span-iphone=\"12\"");
				}
				return null;
			}
		}

		bool masterMode;

		internal bool IsFeaturedItemsEnabled {
			get {
				return false;
			}
		}

		internal int FeaturedItemsCount {
			get {
				return 0;
			}
		}

		internal IAMFilter FeaturedItemsFilter => null;

		internal List<CMSListContent> FeaturedItemsList => null;
		IAMFilter _featuredItemsFilter;

		FeatureItemsWithTemplateView featuredView;
		string templatePropertyName;
		internal string TemplatePropertyName {
			set {
			}
		}

		float padding;
		internal float Padding {
			set {
			}
		}

		void UpdateVariableState ()
		{
			
		}

		void NotifyAllListeners ()
		{
		}

		#region IControl

		IControlDataBinding binding;
		public IControlDataBinding Binding {
			set {
			}
		}

		object boundValue;
		public object Value {
			set {
			}
		}
		#endregion

		/// <summary>
		/// Whether a row's first action button stays shown instead of appearing on a swipe.
		/// </summary>
		internal bool KeepFirstActionButtonVisible { get; set; }

		/// <summary>
		/// Whether the list bounces when dragged past its ends, even when its rows fit.
		/// </summary>
		internal bool AlwaysBounceVertical {
			// Reading or writing this property creates the table if it does not exist yet.
			get { return TableView.AlwaysBounceVertical; }
			set { TableView.AlwaysBounceVertical = value; }
		}

		/// <summary>
		/// Whether the list shows the rows of a CMS list.
		/// </summary>
		internal bool Cms { get; set; }
	}
}
