using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using Foundation;
using UIKit;
using CoreGraphics;

using System.Runtime.CompilerServices;
using CoreAnimation;

using System.Collections.ObjectModel;



namespace Pelvedor
{
	/// <summary>
	/// One filter tab: a title and a predicate selecting the items it shows.
	/// </summary>
	public sealed class BaseListSegment<T>
	{
		public string Title { get; [MethodImpl(MethodImplOptions.NoInlining)]
		private set; }

		public Func<T,bool> Filter { get; [MethodImpl(MethodImplOptions.NoInlining)]
		private set; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BaseListSegment ()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BaseListSegment (string title, Func<T,bool> filter)
		{
			Title = title;
			Filter = filter;
		}
		}

	internal class BaseList<TObject,TCell> : DataWidgetBase<TObject>, ISplitMaster where TCell : UITableViewCell
	{
		internal delegate void DataSourceNotSetHandler(BaseList<TObject,TCell> baseListController);
		internal delegate IList<TObject> FinalizeDataDelegate(IList<TObject> input, BaseList<TObject,TCell> baseListController);
		public event DataSourceNotSetHandler OnDataSourceNotSet;

		protected IList<TObject> ds;
		protected Func<TObject, string> resolveTitle;
		protected Func<TObject, string> resolveDetail;
		protected SectionTableViewAdapter<TObject,string,TCell>.GetTitleForHeaderDelegate getTitleForHeaderDelegate;
		protected SectionTableViewAdapter<TObject,string,TCell>.CreateViewForHeaderDelegate getViewForHeaderDelegate;
		protected SectionTableViewAdapter<TObject,string,TCell>.HeightForHeaderDelegate getHeightForHeaderDelegate;
		protected Func<TObject, bool> resolveSegment;
		protected UISegmentedControl segmentHeader;
		protected UIView EmptyView;
		protected UIView segmentContainer;
		protected DWBusyView busyView;
		protected List<BaseListSegment<TObject>> segments;

		protected UITableViewStyle style;

		protected bool enableCellReusing = true;
		protected bool enableIndexer = false;
		protected Func<UITableViewCellStyle, string, TCell> createCellDelegate;
		protected bool showLoadMoreIndicator = false;

		protected bool shouldGroupOrderByAsc = false;

		private UIView headerView;

		protected TableViewSource<TObject,TCell> currentTableSource;

		private bool selectDetail = false;
		private bool masterMode = false;

		protected bool showTopContent;

		private TCell measureCell;

		protected NSIndexPath lastSelectedRow;

		private string emptyViewText;

		protected int columns = 1;
		float padding = 0.0f;

		protected int TopContainerHeight;

		protected UITableView tableView;
		IList<TObject> dataSource;

		// Size left for the content, set on every layout
		protected CGRect AdvSize;

		// View placed at the top of the list, if any
		protected UIView topImage;

		// Object pushed instead of the tapped row, if set
		protected object segueContainer;

		// Value of the data that hides the tabs, and the current one
		int enumToHide;
		int enumValue;

		// Key the list's data source is registered under in DataSources
		protected Guid ListUUID = Guid.NewGuid ();

		internal static readonly Dictionary<string, DataSource<TObject>> DataSources = new Dictionary<string, DataSource<TObject>> ();

		public UITableView TableView {
			get {
				if (tableView == null && IsViewLoaded)
					tableView = View.Subviews.OfType<UITableView> ().FirstOrDefault ();
				return tableView;
			}
		}

		protected bool DataSourceWasSet { get; private set; }

		public IList<TObject> DataSource {
			get {
				return dataSource;
			}
			set {
				dataSource = value;
				DataSourceWasSet = true;
			}
		}

		public int Columns {
			set {
				columns = value;

				UpdateMeasureCellSize();
			}
		}

		public float Padding {
			set {
				padding = value;

				UpdateMeasureCellSize();
			}
		}

		TableViewSource<TObject>.DrawCellDelegate drawCellDelegate;

		public TableViewSource<TObject>.DrawCellDelegate DrawCellDelegate {
			set {
				drawCellDelegate = value;
			}
		}

		FinalizeDataDelegate finalizer;

		public FinalizeDataDelegate Finalizer {
			set {
				finalizer = value;
			}
		}

		public string EmptyViewText {
			set {
				emptyViewText = value;
			}
		}

		bool supportsTheme;

		public bool SupportsTheme {
			set {
				supportsTheme = value;
			}
		}

		bool disclosureIndicator;

		public bool DisclosureIndicator {
			set {
				disclosureIndicator = value;
			}
		}

		public Func<TObject, string> ResolveDetailText {
			set {
				resolveDetail = value;
			}
		}

		[Obsolete("Please use GroupByExpression instead", true)]
		public Func<TObject, string> ResolveGroup {
			set {
			}
		}

		bool allowAlternatingColors;

		public bool AllowAlternatingColors {
			set {
				allowAlternatingColors = value;
			}
		}

		/// <summary>
		/// Name of the layout of the list's cells (StaticNibNames).
		/// </summary>
		internal string CellNibName { get; set; }

		bool fireDidSelectRow;

		public bool FireDidSelectRow {
			set {
				fireDidSelectRow = value;
			}
		}

		public IList<TObject> Data {
			get {
				return ds;
			}
			set { ds = value; DataSource = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BaseList (bool loadOnViewAppear = true)
			: base(loadOnViewAppear)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BaseList (IntPtr ptr)
			: base (ptr)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BaseList (
			Func<TObject, string> resolveTitle, 
			Func<TObject, string> resolveDetail = null, 
			bool loadOnViewAppear = true, 
			Func<TObject, string> groupBy = null, 
			List<BaseListSegment<TObject>> resolveSegments = null, 
			UITableViewStyle style = UITableViewStyle.Plain, 
			bool enableCellReusing = true, 
			UIView emptyView = null, 
			bool supportsTheme = true) : base(loadOnViewAppear)
		{
			if (resolveDetail != null)
				AllowAlternatingColors = false;

			this.resolveTitle = resolveTitle;
			this.resolveDetail = resolveDetail;

			// A null segment list becomes empty, so the null check below never returns and the
			// header is always built.
			this.segments = resolveSegments ?? new List<BaseListSegment<TObject>> ();
			this.style = style;
			this.enableCellReusing = enableCellReusing;
			this.EmptyView = emptyView;

			SupportsTheme = supportsTheme;

			if (segments == null)
				return;

			segmentContainer = new UIView {Frame = new CGRect (0, 0, 320, 44), BackgroundColor = UIColor.Gray};

			segmentHeader = new UISegmentedControl ();  
			segmentHeader.ValueChanged += SelectedSegmentChanged;

			// The first tab always shows every item; the later tabs follow the order of the given
			// segments.
			AddSegmentTitleAndFilter ("Alle", null);

			foreach (var segment in segments) {
				AddSegmentTitleAndFilter (segment.Title, segment.Filter);
			}

			segmentHeader.SelectedSegment = 0;
			UpdateSegmentButtons ();

			// masterMode is still false here, so this always sets master mode and picks the master
			// empty text.
			IsMaster = !masterMode; //handling is set depending on own master-state
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void LoadView ()
		{
			View = new UIView (UIScreen.MainScreen.Bounds);
			tableView = new UITableView (View.Bounds, style) {
				AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight
			};
			View.AddSubview (tableView);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected UIView CreateTextView (string text)
		{
			return new UILabel (new CGRect (0, 0, 320, 44)) {
				Text = text,
				TextAlignment = UITextAlignment.Center,
				TextColor = UIColor.Gray,
				Lines = 0,
				Alpha = 0
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemClicked (TObject item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnDisclosureClicked (TObject item)
		{
		}

		/// <summary>
		/// Opens the item: an application item opens its own page, a content row the app's detail
		/// screen among the list's rows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void PerformSegue (string identifier, TObject item)
		{
			var child = item as ApplicationItem;

			if (child != null) {
				ShowChild (child);
			} else if (item is CMSListContent && ApplicationItem != null) {
				AppDelegate.Instance.OpenDetailView (ApplicationItem.Id, this, item as CMSListContent, (ds ?? DataSource)?.OfType<CMSListContent> ().ToList ());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ObservePullDown ()
		{
			if (TableView == null)
				return;

			var refreshControl = new UIRefreshControl ();
			refreshControl.ValueChanged += HandlePullDown;
			TableView.AddSubview (refreshControl);
		}

		public virtual bool IsMaster {
			set {
				masterMode = value;
				// Master mode and detail selection are always opposites after this setter.
				selectDetail = !value;

				// An empty view given by the caller is kept; only a missing one is replaced.
				if (EmptyView == null) {
					if (masterMode) {
						EmptyView = this.CreateTextView ("Gelieve een item te kiezen om meer te zien.");
					} else {
						EmptyView = this.CreateTextView ("Er werden geen items gevonden.");
					}
				}
			}
		}

		public virtual bool CanBeMaster {
			get {
				return true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RebindData ()
		{
			// Binding needs a data source that was actually assigned; otherwise this is a no-op.
			if (DataSourceWasSet && DataSource != null) {
				this.BindData ();
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ViewDidLoad ()
		{  
			base.ViewDidLoad ();

			// lets update
			RebindData ();   
		}

		//funny but this seams to need to be there on iOS8
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ViewDidAppear (bool animated)
		{  
			this.TableView.ReloadData ();
			base.ViewDidAppear (animated);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ViewDidLayoutSubviews ()
		{  
			AdvSize = new CGRect (0, 0, View.Bounds.Width, View.Bounds.Height);
			if (View.Bounds.Width != laidOutWidth) {
				laidOutWidth = View.Bounds.Width;
				DidChangeWidth?.Invoke ();
			}

			if (showTopContent && topImage != null) {
				//set color of topcontainer to this...
				UIView.Animate (0, 0, UIViewAnimationOptions.CurveEaseInOut, () => {
					UIView background = new UIView (topContainer.View.Bounds);
					background.BackgroundColor = topContainer.View.BackgroundColor;

					TableView.BackgroundView = background;
				}, () => {});
			}
			base.ViewDidLayoutSubviews ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SetTableViewHeader (UIView header)
		{
			TableView.TableHeaderView = header;
			headerView = header;
		}


		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void AddSegmentTitleAndFilter (string title, Func<TObject,bool> segmentFilter)
		{
			var existingKeys = Enumerable.Range (0, (int)segmentHeader.NumberOfSegments).Select (i => segmentHeader.TitleAt (i)).ToList ();
			// Position is one past the existing count; the title shows the item count, e.g. "Alle
			// (12)".
			int position = existingKeys.Count () + 1;
			int count = 0;

			if (DataSource != null) {
				if (segmentFilter != null) {
					count = (from t in DataSource where segmentFilter (t)
                    select t).Count ();
				} else {
					count = DataSource.Count ();
				}
			}

			segmentHeader.InsertSegment (title + " (" + count + ")", position, false);
			// Tabs share a 320 point width, e.g. the third tab gets 320/3.
			segmentHeader.SetWidth (320f / (existingKeys.Count () + 1), position);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation)
		{
			ReLoadDataAfterScreenRotate ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DidRotateWhileAway (UIInterfaceOrientation fromInterfaceOrientation)
		{
			ReLoadDataAfterScreenRotate ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ReLoadDataAfterScreenRotate ()
		{
			return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Initialize ()
		{
			base.Initialize();

			AllowAlternatingColors = true;

			getTitleForHeaderDelegate += (section, tableView, header) => header; // standard title selection
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void BindCell (TObject item, TCell cell)
		{
			if (item == null)
				return;

			CMSListContent listItem =  item as CMSListContent;

			cell.SelectionStyle = UIFontAppearance.AppearanceFor<TCell> ().TouchHighlight;


			// User enriched datatypes
			if(drawCellDelegate != null)
				drawCellDelegate(item, cell, null);
	
			// CMSListContents
			if (listItem != null) {
				cell.ImageView.TintColor = cell.TextLabel.TextColor;
				cell.TextLabel.Frame = new CGRect (0, 0, 60, 60);
			}

			if(resolveTitle != null)
				cell.TextLabel.Text = resolveTitle(item).Trim();

			if(resolveDetail != null) {
				var bAnz = new NSAttributedString (resolveDetail(item));

				cell.DetailTextLabel.AttributedText = bAnz;
				cell.DetailTextLabel.Font = UIFont.SystemFontOfSize (12);
				cell.DetailTextLabel.TextColor = UIColor.Gray;
				cell.DetailTextLabel.Lines = 4;


			} else {
				cell.DetailTextLabel.Text = "";
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void BindData ()
		{
			// HACK: In some controllers BindData is executed before ViewDidLoad
			// But we can't wait for the first ViewDidLoad event cause for a short time the wrong
			// view is displaying which is visible to the user. So set default as fallback
			if (TableView == null) {
				// Accessing View can itself trigger ViewDidLoad, so TableView is checked again
				// afterwards.
				if(View == null) { // This will also call ViewDidLoad :|
					View = new UIView (); 
					var table = new UITableView(View.Bounds, UITableViewStyle.Grouped);

					View.AddSubview(table);
				}
				if (TableView==null)
					return;
			}

			UpdateEmptyView ();

			// A fresh source is built on every bind so the header delegates and data take effect.
			currentTableSource = new TableViewSource<TObject,TCell> (this, TableView, DataSource, this.enableCellReusing) {
				ResolveTitleForHeader = getTitleForHeaderDelegate,
				CreateViewForHeader = getViewForHeaderDelegate,
				HeightForHeader = getHeightForHeaderDelegate
			};


			TableView.Source = currentTableSource;
			TableView.ReloadData ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SelectDetail()
		{
			// Push detail
			if (ApplicationItem != null && masterMode) {
				UIManager.ShowDetailView (ApplicationItem.Id);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void CleanUp ()
		{
			TableView.DataSource = null;
			TableView.Delegate = null;
			TableView.Source = null;

			UnwireDataEvents();

			base.CleanUp ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				if (DataSource != null) {
					// we need to notify also the controller that loads the datasource
					// to unwire from datasource events
					if(DataSource is DataSource<TObject>) {
						var dataSource = DataSource as DataSource<TObject>;
						if (dataSource.Controller != null && dataSource.Controller is ICanUnwireEvents) {
							(dataSource.Controller as ICanUnwireEvents).DoUnwireEvents ();
						}
					}
				}
			}
			base.Dispose (disposing);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void DidSelectDisclosureButton (TObject item, NSIndexPath indexPath)
		{
			OnDisclosureClicked(item);

			if (!selectDetail) {
				PerformSegue ("DisclosureSegue", item);
			} else {
				TableView.DeselectRow (indexPath, true);
			}

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void InternalDidSelectRow (TObject item, NSIndexPath indexPath)
		{
			// When both flags are set the row opens the detail view instead of running the normal
			// selection.
			if (masterMode && selectDetail) { // on ipad in landscape mode will both be true
				SelectDetail ();

				return;
			}

			if (!TableView.AllowsMultipleSelection) {
				// In single selection the previous row is deselected first.
				TableView.DeselectRow (TableView.IndexPathForSelectedRow, true);
			}

			this.DidSelectRow (item, indexPath);

			TableView.DeselectRow (indexPath, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void DidSelectRow (TObject item, Foundation.NSIndexPath indexPath)
		{
			OnItemClicked (item);

			if (item as CMSListContent != null) {
				var p = new NSDictionary ("ContentType", (item as CMSListContent).ContentType.ToString (), "id", (item as CMSListContent).Id);

				Analytics.Mark (Analytics.ActionGroups.InApp, Analytics.Actions.Unknown, ApplicationItem?.Id, "ListItemClicked", p.ToString ());
			}

			// Poor mans version since Segue can't resolve ints
			TObject push = item;

			// A segue container replaces the row item as the segue argument and must be a TObject.
			if (segueContainer != null) {
				push = (TObject)segueContainer;
			}

			if (!selectDetail) {
				PerformSegue ("NextSegue", push);
			} else {
				SelectDetail ();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void DrawCell (TObject item, UITableViewCell cell, NSIndexPath indexPath)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void UpdateMeasureCellSize()
		{
			var c = MeasureCell;

			// Cell width is the table width minus padding, split across columns; e.g. 320 minus 20
			// over 2 gives 150.
			var x = (TableView.Bounds.Width - padding) / columns;
			var y = c.Frame.Height;
			c.Frame = new CGRect(0, 0, x, y);
		}
	
		protected TCell MeasureCell
		{
			get{
				if (measureCell == null)
				{
					// TCell needs a constructor taking a cell style and a reuse identifier.
					measureCell = (TCell)Activator.CreateInstance(typeof(TCell), UITableViewCellStyle.Default, (NSString)string.Empty);
				}

				return measureCell;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void PlaceTopImageView (UIView view)
		{
			topImage = view;

			// Scroll TableView to the top
			this.TableView.ContentInset = new UIEdgeInsets { Top = -view.Frame.Height, Bottom = 0, Right = 0, Left = 00};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void HeightChangedOfTopImageView (DWTopContainer container, nfloat height)
		{
			// The inset is only changed once the table has been scrolled.
			if (TableView.ContentOffset.Y != 0) {
				TableView.ContentInset = new UIEdgeInsets { Top = -height, Left = 0, Right = 0, Bottom = 0};
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void HookCustomHandlers ()
		{
			ObservePullDown ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandlePullDown (object sender, EventArgs e)
		{
			InvokeOnMainThread (() => RebindData());
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void HideBusyView ()
		{
			if (busyView == null) {
				return;
			}

			busyView.Hidden = true;
		}

		/// <summary>
		/// While there is nothing to show yet the busy view is shown, else it is hidden.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void HandleLoading ()
		{
			if (ds == null || ds.Count == 0) {
				ShowBusyView ();
			} else {
				HideBusyView ();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void HideEmptyView ()
		{
			if (EmptyView == null)
				return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void SelectedSegmentChanged (object sender, EventArgs e)
		{
			if (!DataSourceWasSet || DataSource == null) {
				if (OnDataSourceNotSet != null) {
					OnDataSourceNotSet(this);
				}

				return;
			}

			Segment[] s = { 
				new Segment { Name = "segment", Value = (int)segmentHeader.SelectedSegment }
			};

			var segment = segments.FirstOrDefault ((segHeader) => {
				// Tabs are matched by the text before the first space, so a title containing a
				// space never matches and falls back to all items.
				return segHeader.Title == segmentHeader.TitleAt (segmentHeader.SelectedSegment).Split (' ').First ();
			});

			if (segment != null) {
				switch (segment.Title) {
				default:
					Analytics.Mark (Analytics.ActionGroups.InApp, Analytics.Actions.Unknown, ApplicationItem?.Id, "ListSegmentClicked", s[0].Name + "=" + s[0].Value);

					// The chosen tab's own filter picks its rows.
					resolveSegment = segment.Filter;
					if (resolveSegment != null) {
						var segmentData = DataSource.Where (resolveSegment);

						ds = segmentData.ToList ();
					}
					break;
				}

			} else {
				Analytics.Mark (Analytics.ActionGroups.InApp, Analytics.Actions.Unknown, ApplicationItem?.Id, "ListSegmentClicked");

				ds = DataSource;
			}

			BindData ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetupControls ()
		{


			TableView.TableFooterView = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ShowBusyView ()
		{
			if (busyView == null) {
				busyView = new DWBusyView {AutoresizingMask = UIViewAutoresizing.FlexibleMargins};

				View.AddSubview (busyView);
			}

			busyView.Hidden = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ShowEmptyView ()
		{
			UIView emptyListView = this.EmptyView;

			if (emptyListView == null) {
				return;
			}

			// A white background is only set when none exists, so the empty view has something
			// behind it.
			TableView.BackgroundColor = TableView.BackgroundColor ?? UIColor.White;

			emptyListView.Frame = TableView.Frame;
			emptyListView.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleHeight;

			HideEmptyView ();

			// The fade-in starts after a 20 second delay.
			UIView.Animate (0.5f, 20.0f, UIViewAnimationOptions.CurveEaseInOut, () => {
				emptyListView.Alpha = 1;
			}, () => {});

			TableView.BackgroundView = emptyListView;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateEmptyView ()
		{
			var items = ds == null ? new List<TObject> () : ds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void UpdateSegmentButtons ()
		{
			// HACK: regenerate HeaderView and apply them so the segment button will be rebuild (resolve display problems)
			var headerViewBackup = TableView.TableHeaderView;
			TableView.TableHeaderView = null;
			headerView = new UIView ();
			headerView.AddSubview (segmentHeader);
			SetTableViewHeader (headerView);
			segmentHeader.SetWidth (TableView.Frame.Width - 20, 0);
			SetTableViewHeader (headerViewBackup);
		}

		[Obsolete("Please do not use this method but use AutoAssignDatasource instead.")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void SetupDatasource ()
		{
			switch (enumToHide) {
			default:
				ds = DataSource;
				break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SetDataSource (ICollection<TObject> data)
		{
			// The data is copied into a new list, so later changes to the given collection are not
			// seen.
			DataSource = data.Cast<TObject> ().ToList ();

			if (enumValue == enumToHide) {
				if (OnDataSourceNotSet != null) {
					OnDataSourceNotSet(this);
				}

				UpdateEmptyView ();

				// Selecting the first tab resets the filter to all items.
				segmentHeader.SelectedSegment = 0;

				ds = DataSource;
			}

			UpdateSegmentButtons ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void WireDataEvents ()
		{
			// Events are only wired when a data source is registered under this list's id.
			if (!DataSources.ContainsKey(ListUUID.ToString())) {
				Debug.WriteLine("BaseList.WireDataEvents() - Coudn't find data source id, not wireing data source. ");
				return; 
			}

			var dataSource = DataSources [ListUUID.ToString ()];

			(dataSource as ICanWireEvents).DoWireEvents ();
			dataSource.DataTaskCompleted += InternalHandleDataTaskCompleted;
			(dataSource as ICanWireEvents).DoWireEvents();

			dataSource.DataTaskUpdateFailed += HandleDataSourceUpdateFailed;
			dataSource.DataSourceDidStartUpdating += HandleDataSourceDidStartUpdating;
			dataSource.DataSourceDidStartParsing += HandleDataSourceDidStartParsing;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UnwireDataEvents ()
		{
			if (!DataSources.Keys.Any (d => d == ListUUID.ToString ())) {
				Debug.WriteLine("BaseList.UnwireDataEvents() - Coudn't find data source id, not wireing data source. ");
				return; 
			}
			
			var dataSource = DataSources [ListUUID.ToString ()];
			
			(dataSource as ICanUnwireEvents).DoUnwireEvents ();
			dataSource.DataTaskCompleted -= InternalHandleDataTaskCompleted;
			(dataSource as ICanUnwireEvents).DoUnwireEvents();
			
			dataSource.DataTaskUpdateFailed -= HandleDataSourceUpdateFailed;
			dataSource.DataSourceDidStartUpdating -= HandleDataSourceDidStartUpdating;
			dataSource.DataSourceDidStartParsing -= HandleDataSourceDidStartParsing;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InternalHandleDataTaskCompleted (object sender, EventArgs e)
		{
			HandleDataTaskCompleted ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleDataSourceUpdateFailed (object sender, EventArgs e)
		{
			InvokeOnMainThread (() => {
				// Failure alerts must be shown on the main thread.
				new UIAlertView ("Oeps!", e.ToString (), null, "Ok", null).Show ();
			});
		}

		// HACK Workaround for cells that was visible while loading...

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleDataSourceDidStartUpdating (object sender, EventArgs e)
		{
			InvokeOnMainThread (() => {
				BindData();
				HandleLoading();
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleDataSourceDidStartParsing (object sender, EventArgs e)
		{
			InvokeOnMainThread (() => {
				BindData();
				HandleLoading();
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ApplyTheme ()
		{
			base.ApplyTheme ();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void UpdateSelectedItem (object item)
		{
			// Assumes a single section; an item not in the list gives index -1.
			var indexPath = NSIndexPath.FromRowSection (DataSource.IndexOf ((TObject)item), 0);

			TableView.SelectRow (indexPath, false, UITableViewScrollPosition.Middle);

			lastSelectedRow = indexPath;
		}

		IList<IGrouping<string, TObject>> itemsSource;

		/// <summary>
		/// The items of the list in their groups; setting it shows them in the table, in the order of
		/// the groups.
		/// </summary>
		internal IList<IGrouping<string, TObject>> ItemsSource {
			get {
				return itemsSource;
			}
			set {
				itemsSource = value;
				DataSource = value == null ? new List<TObject> () : value.SelectMany (group => group).ToList ();
				ds = DataSource;
				BindData ();
			}
		}

		/// <summary>
		/// The children of the item that the list shows: the visible ones, in their order.
		/// </summary>
		internal IEnumerable<ApplicationItem> GetSuitableApplicationItems (ApplicationItem item)
		{
			if (item == null || item.Children == null)
				return Enumerable.Empty<ApplicationItem> ();
			return item.Children.Where (child => child.Visible).ToList ();
		}

		/// <summary>
		/// The children of the item that the list shows for the content: the visible ones that
		/// stand for one of its rows (LinkId), in their order.
		/// </summary>
		internal IEnumerable<ApplicationItem> GetSuitableApplicationItems (ApplicationItem item, IEnumerable<CMSListContent> content)
		{
			var ids = new HashSet<Guid> ((content ?? Enumerable.Empty<CMSListContent> ()).Select (row => row.Id));
			return GetSuitableApplicationItems (item).Where (child => child.LinkId.HasValue && ids.Contains (child.LinkId.Value)).ToList ();
		}

		/// <summary>
		/// The content the list's items come from.
		/// </summary>
		protected DataManagerInstance dataManager = DataManager.Instance;

		/// <summary>
		/// Shows the list's empty view behind the table.
		/// </summary>
		protected void ShowBackgroundView ()
		{
			if (TableView != null)
				ShowEmptyView ();
		}

		/// <summary>
		/// Runs the callback of a row: the row becomes the list's selected item and the list's
		/// script hears its ItemClicked event.
		/// </summary>
		protected void HandleCallback (TObject item)
		{
			var content = item as CMSListContent;
			if (content != null)
				SelectedItem = content;
			FireScriptEvent (ApplicationItem != null ? ApplicationItem.Name : "List", "ItemClicked");
		}

		/// <summary>
		/// The row is shown in the view: counted once per row in the app's statistics.
		/// </summary>
		protected void TrackView (TObject item, UIView view)
		{
			var content = item as CMSListContent;
			if (content == null || !trackedRows.Add (content.Id.ToString ()))
				return;
			Analytics.Mark (Analytics.ActionGroups.InApp, Analytics.Actions.Unknown, ApplicationItem?.Id, "ListItemShown", content.Id.ToString ());
		}

		readonly HashSet<string> trackedRows = new HashSet<string> ();

		/// <summary>
		/// The source that holds the list's rows and scrolls its table.
		/// </summary>
		protected TableViewSource<TObject,TCell> Manager {
			get {
				// A list asked for its source before it bound any data gets an empty one.
				if (currentTableSource == null && TableView != null) {
					currentTableSource = new TableViewSource<TObject,TCell> (this, TableView, new List<TObject> (), this.enableCellReusing);
					TableView.Source = currentTableSource;
				}
				return currentTableSource;
			}
		}

		/// <summary>
		/// Shows the text behind the empty table.
		/// </summary>
		protected void ShowEmptyMessageView (string text)
		{
			EmptyViewText = text;
			var label = EmptyView as UILabel ?? new UILabel { TextAlignment = UITextAlignment.Center };
			label.Text = text;
			label.Frame = TableView.Frame;
			EmptyView = label;
			TableView.BackgroundView = label;
		}

		/// <summary>
		/// The label that describes the list, shown in descriptionHeaderView.
		/// </summary>
		protected UILabel header;

		UIView descriptionHeader;

		/// <summary>
		/// The view above the table for the list's description; made and shown on first use, the
		/// width of the screen. A label added to it is laid out to its width.
		/// </summary>
		protected UIView descriptionHeaderView {
			get {
				if (descriptionHeader == null) {
					descriptionHeader = new UIView (new CGRect (0, 0, View.Bounds.Width, 44));
					if (header != null)
						header.Frame = new CGRect (10, 0, View.Bounds.Width - 20, 44);
					SetTableViewHeader (descriptionHeader);
				}
				return descriptionHeader;
			}
		}

		/// <summary>
		/// Runs work that a background thread hands over on the main thread, where the list may be
		/// changed.
		/// </summary>
		protected void BGThread (Action work)
		{
			InvokeOnMainThread (work);
		}

		/// <summary>
		/// The items the list's data came as (see ReadDatasourceItems); empty before it arrives.
		/// </summary>
		protected IList<object> DatasourceItems { get; private set; } = new List<object> ();

		ManagedTableSource managedTableSource;

		/// <summary>
		/// The rows of the list as SetupDatasource sets them up: set, the table shows them in the
		/// list's cells, drawn by DrawCell and selected through DidSelectRow.
		/// </summary>
		protected ManagedTableSource Datasource {
			get {
				return managedTableSource;
			}
			set {
				managedTableSource = value;
				value.CreateCell = identifier => (TCell)Activator.CreateInstance (typeof(TCell), UITableViewCellStyle.Subtitle, new NSString (identifier));
				value.DrawCell = (item, cell, indexPath) => DrawCell ((TObject)item, cell, indexPath);
				value.Select = (item, indexPath) => InternalDidSelectRow ((TObject)item, indexPath);
				ds = value.Items.Cast<TObject> ().ToList ();
				TableView.Source = value;
			}
		}

		/// <summary>
		/// The kind of master-detail screen the item asks for (its MasterDetailType value, e.g.
		/// 30203 for a CD album); 0 when it names none.
		/// </summary>
		protected int MasterDetailType {
			get {
				int type;
				return ApplicationItem != null && int.TryParse (ApplicationItem ["MasterDetailType"], out type) ? type : 0;
			}
		}

		MasterDetailController masterDetailController;

		/// <summary>
		/// The master-detail screen the list is the master of.
		/// </summary>
		protected MasterDetailController MasterDetailController {
			get {
				return masterDetailController ?? (masterDetailController = new MasterDetailController (this));
			}
		}

		bool loadingDatasource;

		/// <summary>
		/// A list with a connector of its own loads its data the first time it appears: the items
		/// are read (DatasourceItems), the item's Template (a layout) is built above the table and
		/// its views go to the list's fields of their ids (ApplyOutlets), then the list sets up its
		/// rows (SetupDatasource). A failure is shown to the user as a failed update is.
		/// </summary>
		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			var connector = base.dataSource;
			if (connector == null || managedTableSource != null || loadingDatasource)
				return;

			loadingDatasource = true;
			connector.InitializeDataSource ();
			var source = connector.DataSource;
			DataSourceUpdateCompletedEventHandler completed = null;
			DataSourceUpdateFailedEventHandler failed = null;
			completed = (sender, e) => {
				source.UpdateCompleted -= completed;
				source.UpdateFailed -= failed;
				IList<object> items = null;
				Exception error = null;
				try {
					items = ReadDatasourceItems (source.Result);
				} catch (Exception ex) {
					error = ex;
				}
				BeginInvokeOnMainThread (() => {
					loadingDatasource = false;
					// A list closed meanwhile has no view left to show the data in.
					if (!IsViewLoaded)
						return;
					if (error != null) {
						ShowDatasourceFailure (error);
						return;
					}
					try {
						DatasourceItems = items;
						BuildOutletTemplate ();
						SetupDatasource ();
						TableView.ReloadData ();
					} catch (Exception ex) {
						ShowDatasourceFailure (ex);
					}
				});
			};
			failed = (sender, e) => {
				source.UpdateCompleted -= completed;
				source.UpdateFailed -= failed;
				var args = e as DataSourceUpdateFailedEventArgs;
				var error = args == null ? null : args.Exception as Exception;
				BeginInvokeOnMainThread (() => {
					loadingDatasource = false;
					ShowDatasourceFailure (error ?? new Exception (e.ToString ()));
				});
			};
			source.UpdateCompleted += completed;
			source.UpdateFailed += failed;
			source.Update ();
		}

		/// <summary>
		/// The entries of the data source's result; a text result is the address of a media RSS
		/// feed (as the AudioRSS connector gives it) and gives that feed's channel.
		/// </summary>
		static IList<object> ReadDatasourceItems (object result)
		{
			var address = result as string;
			if (address != null)
				return new List<object> { MediaRssChannel.Load (address) };
			var entries = result as System.Collections.IEnumerable;
			return entries == null ? new List<object> () : entries.Cast<object> ().ToList ();
		}

		void BuildOutletTemplate ()
		{
			var layout = ApplicationItem == null ? null : ApplicationItem ["Template"];
			if (string.IsNullOrEmpty (layout))
				return;
			var header = new UIView (new CGRect (0, 0, TableView.Bounds.Width, 0));
			var template = new LayoutTemplate ();
			LayoutManager.Current.Build (template, LayoutDefinition.Parse (layout), header);
			header.LayoutIfNeeded ();
			header.Frame = new CGRect (0, 0, TableView.Bounds.Width, template.Root != null ? template.Root.Frame.Bottom : 0);
			SetTableViewHeader (header);
			OutletTemplate = template;
			ApplyOutlets ();
		}

		void ShowDatasourceFailure (Exception error)
		{
			new UIAlertView ("Oeps!", error.Message, null, "Ok", null).Show ();
		}

		/// <summary>
		/// The fetched items become the list's rows, with their titles and details.
		/// </summary>
		internal override void ShowListData (IList<TObject> data, Func<TObject, string> title, Func<TObject, string> detail)
		{
			resolveTitle = title ?? resolveTitle;
			resolveDetail = detail ?? resolveDetail;
			DataSource = data;
			ds = data;
			BindData ();
		}

		/// <summary>
		/// The list's pull-to-refresh control; made with the list's handlers when the table has none.
		/// </summary>
		protected UIRefreshControl PullToRefreshControl {
			get {
				var control = TableView != null ? TableView.Subviews.OfType<UIRefreshControl> ().FirstOrDefault () : null;
				if (control == null) {
					control = new UIRefreshControl ();
					control.ValueChanged += HandlePullDown;
					if (TableView != null)
						TableView.AddSubview (control);
				}
				return control;
			}
		}

		/// <summary>
		/// The width the list's rows are laid out in; the table's width until set otherwise.
		/// </summary>
		protected nfloat listWidth;

		protected nfloat ListWidth {
			get {
				if (listWidth <= 0 && TableView != null)
					listWidth = TableView.Bounds.Width;
				return listWidth;
			}
		}

		/// <summary>
		/// The list is loading: its busy view shows.
		/// </summary>
		protected void ShowLoading (bool animated = false)
		{
			ShowBusyView ();
		}

		/// <summary>
		/// The list is done loading: its busy view goes.
		/// </summary>
		protected void RemoveLoading (bool animated = false)
		{
			HideBusyView ();
		}

		/// <summary>
		/// Loads the source with the busy view showing; once it completes, its rows become the list's.
		/// </summary>
		protected void ShowRowsOf (IDataSource source)
		{
			ShowLoading ();
			DataSourceUpdateCompletedEventHandler completed = null;
			completed = (sender, e) => {
				source.UpdateCompleted -= completed;
				var rows = (source.Result as IEnumerable<TObject> ?? new List<TObject> ()).ToList ();
				BeginInvokeOnMainThread (() => {
					RemoveLoading ();
					ResultLabel.Text = string.Empty;
					ShowListData (rows, null, null);
				});
			};
			source.UpdateCompleted += completed;
			source.Update ();
		}

		/// <summary>
		/// The row up to which the images of the coming rows are fetched.
		/// </summary>
		protected int currentImageFetcherPage;

		protected readonly ImagePrefetcher imageLoader = new ImagePrefetcher ();

		/// <summary>
		/// The list's loading ends (at count rows): its busy view goes.
		/// </summary>
		protected void End (int count)
		{
			RemoveLoading ();
		}

		UILabel resultLabel;

		/// <summary>
		/// The label over the list that tells the outcome of loading (e.g. that the user has to sign in
		/// first); made on first use, the width of the list.
		/// </summary>
		protected UILabel ResultLabel {
			get {
				if (resultLabel == null) {
					resultLabel = new UILabel (new CGRect (10, 0, View.Bounds.Width - 20, 88)) {
						TextAlignment = UITextAlignment.Center,
						Lines = 0,
						AutoresizingMask = UIViewAutoresizing.FlexibleWidth
					};
					View.AddSubview (resultLabel);
				}
				return resultLabel;
			}
		}

		/// <summary>
		/// The font of a row's text.
		/// </summary>
		protected UIFont StandardFont {
			get { return UIFont.SystemFontOfSize (14); }
		}

		/// <summary>
		/// Sizes the cell to show the text in the font at the list's width, under a title line of 50:
		/// a line of the font's height per started run of the characters that fit across (each half
		/// the font's size wide), at least the 60 of a row's text view.
		/// </summary>
		protected void MeasureObjectHeight (string text, UIFont font, TCell cell)
		{
			var perLine = Math.Max (1, (int)(ListWidth / (font.PointSize * 0.5f)));
			var lines = Math.Max (1, ((text ?? string.Empty).Length + perLine - 1) / perLine);
			cell.Frame = new CGRect (cell.Frame.X, cell.Frame.Y, ListWidth, 50 + (nfloat)Math.Max (60, lines * font.LineHeight + 10));
		}

		/// <summary>
		/// The HTML page that shows the (already encoded) text in the font, its lines kept.
		/// </summary>
		protected string FullString (string html, UIFont font)
		{
			return string.Format (System.Globalization.CultureInfo.InvariantCulture,
				"<html><head><meta name=\"viewport\" content=\"width=device-width\"/></head><body style=\"margin:5px;font-family:'{0}';font-size:{1}px\">{2}</body></html>",
				font.FamilyName, (double)font.PointSize, (html ?? string.Empty).Replace ("\n", "<br/>"));
		}

		/// <summary>
		/// Gives a row's view the theme's look of a list item (style key "ListItem").
		/// </summary>
		protected void ApplyItemStyle (UIView view, TObject item)
		{
			if (view == null)
				return;
			Pelvedor.Theme.ApplyThemeToView (view, "ListItem");
		}

		/// <summary>
		/// A web view in a row shows its page on the row's background and does not scroll by itself
		/// when transparent (the list scrolls).
		/// </summary>
		protected void ApplyGenericStyles (UIWebView webView, bool transparent)
		{
			if (webView == null)
				return;
			if (transparent) {
				webView.Opaque = false;
				webView.BackgroundColor = UIColor.Clear;
			}
			webView.ScrollView.ScrollEnabled = !transparent;
		}

		/// <summary>
		/// The buttons of a row's menu: one for each child of the list's item that has a caption,
		/// which opens it.
		/// </summary>
		protected List<UIButton> RenderMenuButtons ()
		{
			var buttons = new List<UIButton> ();
			if (ApplicationItem == null || ApplicationItem.Children == null)
				return buttons;
			foreach (var child in ApplicationItem.Children.Where (c => !string.IsNullOrEmpty (c.Caption))) {
				var button = new UIButton (UIButtonType.System);
				button.SetTitle (child.Caption, UIControlState.Normal);
				var item = child;
				button.TouchUpInside += (sender, e) => ShowChild (item);
				buttons.Add (button);
			}
			return buttons;
		}

		ListDownloader<TObject> listDownloader;

		/// <summary>
		/// Hands the rows of the list's data source to its callback each time they are loaded; null
		/// while the list has no data connector.
		/// </summary>
		protected ListDownloader<TObject> downloader {
			get {
				var connector = ActiveDataConnector;
				if (connector == null)
					return null;
				if (listDownloader == null || listDownloader.Connector != connector)
					listDownloader = new ListDownloader<TObject> (connector, this);
				return listDownloader;
			}
		}

		/// <summary>
		/// The rows handed to the list (sorted and filtered as the list's expressions say) are
		/// shown in its table.
		/// </summary>
		protected override void HandleResult (IList<TObject> result)
		{
			base.HandleResult (result);
			ds = base.Data;
			DataSource = ds;
			if (TableView == null)
				return;
			currentTableSource = new TableViewSource<TObject,TCell> (this, TableView, DataSource, this.enableCellReusing) {
				ResolveTitleForHeader = getTitleForHeaderDelegate,
				CreateViewForHeader = getViewForHeaderDelegate,
				HeightForHeader = getHeightForHeaderDelegate
			};
			TableView.Source = currentTableSource;
			TableView.ReloadData ();
		}

		/// <summary>
		/// The table of the list.
		/// </summary>
		protected UITableView ListTableView {
			get { return TableView; }
		}

		/// <summary>
		/// The height of a header above the list (e.g. a page's cover).
		/// </summary>
		protected const int HEADER_HEIGHT = 200;

		/// <summary>
		/// Shows the account above the list: its picture (the account's picture_url) beside its
		/// name; realUser says whether it is the account itself or what stands for it until it comes.
		/// </summary>
		protected void AddInfoView (User user, bool realUser)
		{
			var info = new UIView (new CGRect (0, 0, View.Bounds.Width, 70));
			var picture = new DWImageView (new CGRect (10, 10, 50, 50)) { ImageUrl = user.picture_url };
			info.AddSubview (picture);
			info.AddSubview (new UILabel (new CGRect (70, 10, View.Bounds.Width - 80, 50)) { Text = user.name ?? user.first_name });
			SetTableViewHeader (info);
		}

		/// <summary>
		/// The busy view goes away.
		/// </summary>
		protected void StopLoadAnimation ()
		{
			HideBusyView ();
		}

		/// <summary>
		/// Shows the busy view through the given runner (e.g. InvokeOnMainThread).
		/// </summary>
		protected void ShowBusyView (Action<Action> runner)
		{
			runner (ShowBusyView);
		}

		/// <summary>
		/// The app setting of the key in the user's language (see WidgetHost).
		/// </summary>
		protected string ReturnValueForLanguageKey (string key)
		{
			return WidgetHost.ReturnValueForLanguageKey (key);
		}

		/// <summary>
		/// Opens the link in the app under the title; shareUrl is the address the page is shared by.
		/// </summary>
		protected void OpenURL (string url, string title, string shareUrl)
		{
			OpenLink (url, title);
		}

		/// <summary>
		/// Opens the screen of the widget named: made, handed to the callback with the navigation it
		/// is pushed on, and pushed when the callback says so.
		/// </summary>
		protected void DrillDownWidget (string widgetName, Func<UIViewController, UINavigationController, bool> prepare)
		{
			var type = Widget.GetViewType (widgetName);
			if (type == null)
				return;
			var controller = (UIViewController)Activator.CreateInstance (type);
			if (prepare (controller, NavigationController))
				NavigationController.PushViewController (controller, true);
		}

		string searchQuery;

		/// <summary>
		/// What the list shows over its table when it has nothing to show (made by the list).
		/// </summary>
		protected UIView EmptySuperdataView;

		/// <summary>
		/// The shade over the list while it loads.
		/// </summary>
		protected readonly UIView ProgressShade = new UIView ();

		/// <summary>
		/// The size of the list's visible area.
		/// </summary>
		protected CGSize CalculateVisibleBounds ()
		{
			return TableView != null ? TableView.Bounds.Size : View.Bounds.Size;
		}

		/// <summary>
		/// Keeps the rows that hold the query the list was opened for in one of their texts; all
		/// rows when it has none.
		/// </summary>
		protected void ApplySearchString ()
		{
			if (string.IsNullOrEmpty (searchQuery) || DataSource == null)
				return;
			DataSource = DataSource.Where (row => row != null && row.GetType ().GetProperties ().Any (p => p.PropertyType == typeof (string) && p.CanRead && p.GetIndexParameters ().Length == 0
				&& (p.GetValue (row) as string ?? "").IndexOf (searchQuery, StringComparison.OrdinalIgnoreCase) >= 0)).ToList ();
		}

		/// <summary>
		/// Shows the list's rows anew.
		/// </summary>
		protected void ReloadData ()
		{
			BindData ();
		}

		/// <summary>
		/// What went wrong, for the user: the exception's message and the address it happened at.
		/// </summary>
		protected string EvolvedException (Exception ex, IDataRequest request)
		{
			var url = request?.OriginalNetworkRequest?.Url;
			return (ex?.Message ?? "") + (url == null ? "" : " (" + url + ")");
		}

		protected void ShowMessageToUser (string message, string cause)
		{
			new UIAlertView (message, cause, null, "OK").Show ();
		}

		/// <summary>
		/// The query the list was opened for.
		/// </summary>
		internal void SetSearchQuery (string query)
		{
			searchQuery = query;
		}

		/// <summary>
		/// The header above the list is laid out again while the list scrolls.
		/// </summary>
		protected void MakeManualEasyScrollViewOffsetHandler ()
		{
			TableView.Scrolled += (sender, e) => {
				if (TableView.TableHeaderView != null)
					TableView.TableHeaderView.SetNeedsLayout ();
			};
		}

		/// <summary>
		/// The item the list shows.
		/// </summary>
		protected ApplicationItem item {
			get { return ApplicationItem; }
		}

		/// <summary>
		/// The items of the rows, one under the list's item for each row (holding the row), as
		/// ResolveDataSource made them.
		/// </summary>
		protected List<ApplicationItem> appCollection { get; private set; } = new List<ApplicationItem> ();

		/// <summary>
		/// Fetches the rows and hands them to resolved (e.g. ResolveDataSource).
		/// </summary>
		protected void SetDataSource (Func<List<TObject>> fetch, Action<List<TObject>> resolved)
		{
			resolved (fetch () ?? new List<TObject> ());
		}

		/// <summary>
		/// The rows become the list's: each gets its item, and the table shows them.
		/// </summary>
		protected void ResolveDataSource (List<TObject> rows)
		{
			appCollection = rows.Select (r => new ApplicationItem (ApplicationItem) { datasource = r }).ToList ();
			ShowListData (rows, null, null);
		}

		/// <summary>
		/// Draws the row in the cell made by dequeueCell, which takes the row's place in the table's cell.
		/// </summary>
		internal void DrawCell (TObject item, UITableViewCell cell, NSIndexPath indexPath, Func<NSIndexPath, UITableView, TCell> dequeueCell)
		{
			foreach (var old in cell.ContentView.Subviews.OfType<TCell> ().ToList ())
				old.RemoveFromSuperview ();
			var drawn = dequeueCell (indexPath, TableView);
			drawn.Frame = cell.ContentView.Bounds;
			cell.ContentView.AddSubview (drawn);
		}

		/// <summary>
		/// Opens the detail screen of a row for its item: the screen of the item's widget.
		/// </summary>
		protected void ShowDetailController (ApplicationItem child)
		{
			UIManager.PushViewControllerDW (this, child, true);
		}

		/// <summary>
		/// The detail screen of the list in its widget's controller.
		/// </summary>
		protected Pelvedor.DetailController DetailController {
			get { return new Pelvedor.DetailController (Scene != null ? Scene.WidgetController : null); }
		}

		/// <summary>
		/// The data source of the list's connector (its own, else its parent's).
		/// </summary>
		protected IDataSource source {
			get { return ActiveDataConnector.DataSource; }
		}

		/// <summary>
		/// The rows the source updated to become the list's (on the main thread).
		/// </summary>
		protected void SetupWithItems (object sender, EventArgs e)
		{
			var rows = (source.Result as IEnumerable<TObject> ?? new List<TObject> ()).ToList ();
			InvokeOnMainThread (() => ShowListData (rows, null, null));
		}

		/// <summary>
		/// A failed update: the busy view goes and the user is told what went wrong.
		/// </summary>
		protected void HandleUpdateFailed (Exception ex)
		{
			InvokeOnMainThread (() => {
				HideBusyView ();
				ShowMessageToUser ("Oeps!", ex != null ? ex.Message : null);
			});
		}

		nfloat laidOutWidth;

		/// <summary>
		/// Raised when the list is laid out at another width.
		/// </summary>
		protected event Action DidChangeWidth;

		/// <summary>
		/// The app's channel (setting "channel").
		/// </summary>
		protected string Channel {
			get { return XAppSettings.Instance.GetSetting ("channel"); }
		}
	}
}
