// Stand-in of the iOS SDK: a table view asks its source for the rows that fit in its bounds and shows their
// cells as subviews, one under the other (section headers and footers in between). It loads on its first
// layout pass or on ReloadData.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public class UITableView : UIScrollView
	{
		readonly Dictionary<string, Queue<UITableViewCell>> reuse = new Dictionary<string, Queue<UITableViewCell>> ();
		readonly Dictionary<string, Type> registered = new Dictionary<string, Type> ();
		readonly List<KeyValuePair<NSIndexPath, UITableViewCell>> visible = new List<KeyValuePair<NSIndexPath, UITableViewCell>> ();
		readonly List<UIView> sectionViews = new List<UIView> ();
		NSIndexPath selected;
		bool loaded;
		UIView header, footer;

		public UITableView () { }
		public UITableView (CGRect frame) : base (frame) { }
		public UITableView (CGRect frame, UITableViewStyle style) : base (frame) { Style = style; }
		public UITableView (NSCoder coder) : base (coder) { }
		protected internal UITableView (IntPtr handle) : base (handle) { }

		public virtual UITableViewStyle Style { get; }
		public virtual UITableViewSource Source { get; set; }
		public virtual NSObject WeakDataSource { get; set; }
		public virtual IUITableViewDataSource DataSource { get => WeakDataSource as IUITableViewDataSource; set => WeakDataSource = value as NSObject; }
		public virtual nfloat RowHeight { get; set; } = 44;
		public virtual nfloat EstimatedRowHeight { get; set; }
		public virtual nfloat SectionHeaderHeight { get; set; } = 22;
		public virtual nfloat SectionFooterHeight { get; set; } = 22;
		public virtual UITableViewCellSeparatorStyle SeparatorStyle { get; set; } = UITableViewCellSeparatorStyle.SingleLine;
		public virtual UIColor SeparatorColor { get; set; }
		public virtual UIEdgeInsets SeparatorInset { get; set; }
		public virtual UIView BackgroundView { get; set; }
		public virtual bool AllowsSelection { get; set; } = true;
		public virtual bool AllowsMultipleSelection { get; set; }
		public virtual bool AllowsSelectionDuringEditing { get; set; }

		public virtual UIView TableHeaderView {
			get => header;
			set {
				header?.RemoveFromSuperview ();
				header = value;
				if (loaded)
					ReloadData ();
			}
		}

		public virtual UIView TableFooterView {
			get => footer;
			set {
				footer?.RemoveFromSuperview ();
				footer = value;
				if (loaded)
					ReloadData ();
			}
		}

		public virtual bool Editing { get; set; }

		public virtual void SetEditing (bool editing, bool animated) => Editing = editing;

		public virtual void RegisterClassForCellReuse (Type cellType, NSString reuseIdentifier) => registered [reuseIdentifier] = cellType;
		public virtual void RegisterClassForCellReuse (Type cellType, string reuseIdentifier) => registered [reuseIdentifier] = cellType;

		public virtual UITableViewCell DequeueReusableCell (string identifier)
		{
			if (identifier != null && reuse.TryGetValue (identifier, out var q) && q.Count > 0) {
				var cell = q.Dequeue ();
				cell.PrepareForReuse ();
				return cell;
			}
			if (identifier != null && registered.TryGetValue (identifier, out var type))
				return (UITableViewCell) Activator.CreateInstance (type, UITableViewCellStyle.Default, identifier);
			return null;
		}

		public virtual UITableViewCell DequeueReusableCell (NSString identifier) => DequeueReusableCell ((string) identifier);
		public virtual UITableViewCell DequeueReusableCell (string identifier, NSIndexPath indexPath) => DequeueReusableCell (identifier);
		public virtual UITableViewCell DequeueReusableCell (NSString identifier, NSIndexPath indexPath) => DequeueReusableCell ((string) identifier);

		public virtual nint NumberOfSections () => Source == null ? 0 : Source.NumberOfSections (this);
		public virtual nint NumberOfRowsInSection (nint section) => Source == null ? 0 : Source.RowsInSection (this, section);

		public virtual UITableViewCell [] VisibleCells => visible.Select (v => v.Value).ToArray ();
		public virtual NSIndexPath [] IndexPathsForVisibleRows => visible.Select (v => v.Key).ToArray ();
		public virtual UITableViewCell CellAt (NSIndexPath ns) => visible.FirstOrDefault (v => v.Key.Equals (ns)).Value;
		public virtual NSIndexPath IndexPathForCell (UITableViewCell cell) => visible.FirstOrDefault (v => v.Value == cell).Key;
		public virtual NSIndexPath IndexPathForSelectedRow => selected;

		/// <summary>Selects the row (no delegate call, as on iOS).</summary>
		public virtual void SelectRow (NSIndexPath indexPath, bool animated, UITableViewScrollPosition scrollPosition)
		{
			if (selected != null)
				CellAt (selected)?.SetSelected (false, animated);
			selected = indexPath;
			if (indexPath != null)
				CellAt (indexPath)?.SetSelected (true, animated);
		}

		public virtual void DeselectRow (NSIndexPath indexPath, bool animated)
		{
			if (indexPath != null && indexPath.Equals (selected)) {
				CellAt (indexPath)?.SetSelected (false, animated);
				selected = null;
			}
		}

		/// <summary>A tap on the row: the source's WillSelectRow/RowSelected are called (stand-in only).</summary>
		public void TapRow (NSIndexPath indexPath)
		{
			if (!AllowsSelection || Source == null)
				return;
			indexPath = Source.WillSelectRow (this, indexPath);
			if (indexPath == null)
				return;
			if (selected != null && !selected.Equals (indexPath)) {
				var old = selected;
				DeselectRow (old, false);
				Source.RowDeselected (this, old);
			}
			SelectRow (indexPath, false, UITableViewScrollPosition.None);
			Source.RowSelected (this, indexPath);
		}

		public virtual void ScrollToRow (NSIndexPath indexPath, UITableViewScrollPosition atScrollPosition, bool animated)
		{
			var y = OffsetOf (indexPath);
			if (y != null)
				SetContentOffset (new CGPoint (ContentOffset.X, NMath.Max (0, NMath.Min (y.Value, ContentSize.Height - Bounds.Height))), animated);
		}

		nfloat? OffsetOf (NSIndexPath path)
		{
			if (Source == null || path == null)
				return null;
			nfloat y = header?.Frame.Height ?? 0;
			for (nint s = 0; s < NumberOfSections (); s++) {
				y += Source.GetHeightForHeader (this, s);
				for (nint r = 0; r < NumberOfRowsInSection (s); r++) {
					if (s == path.Section && r == path.Row)
						return y;
					y += Source.GetHeightForRow (this, NSIndexPath.FromRowSection (r, s));
				}
				y += Source.GetHeightForFooter (this, s);
			}
			return null;
		}

		public virtual void BeginUpdates () { }
		public virtual void EndUpdates () => ReloadData ();
		public virtual void InsertRows (NSIndexPath [] atIndexPaths, UITableViewRowAnimation withRowAnimation) => ReloadData ();
		public virtual void DeleteRows (NSIndexPath [] atIndexPaths, UITableViewRowAnimation withRowAnimation) => ReloadData ();
		public virtual void ReloadRows (NSIndexPath [] atIndexPaths, UITableViewRowAnimation withRowAnimation) => ReloadData ();
		public virtual void InsertSections (NSIndexSet sections, UITableViewRowAnimation withRowAnimation) => ReloadData ();
		public virtual void DeleteSections (NSIndexSet sections, UITableViewRowAnimation withRowAnimation) => ReloadData ();
		public virtual void ReloadSections (NSIndexSet sections, UITableViewRowAnimation withRowAnimation) => ReloadData ();

		/// <summary>Lays the table out again: header, then per section its header, the rows that fit in the bounds, its footer.</summary>
		public virtual void ReloadData ()
		{
			loaded = true;
			foreach (var v in visible) {
				v.Value.RemoveFromSuperview ();
				var id = v.Value.ReuseIdentifier;
				if (id != null) {
					if (!reuse.TryGetValue (id, out var q))
						reuse [id] = q = new Queue<UITableViewCell> ();
					q.Enqueue (v.Value);
				}
			}
			visible.Clear ();
			foreach (var v in sectionViews)
				v.RemoveFromSuperview ();
			sectionViews.Clear ();

			var width = Bounds.Width;
			nfloat y = 0;
			if (header != null) {
				header.Frame = new CGRect (0, 0, width, header.Frame.Height);
				AddSubview (header);
				y = header.Frame.Height;
			}
			var source = Source;
			var bottom = ContentOffset.Y + Bounds.Height;
			if (source != null) {
				var sections = source.NumberOfSections (this);
				for (nint s = 0; s < sections; s++) {
					y = AddSectionView (source.GetViewForHeader (this, s), source.TitleForHeader (this, s), source.GetHeightForHeader (this, s), y, width, bottom);
					var rows = source.RowsInSection (this, s);
					for (nint r = 0; r < rows; r++) {
						var path = NSIndexPath.FromRowSection (r, s);
						var h = source.GetHeightForRow (this, path);
						if (y < bottom && y + h > ContentOffset.Y) {
							var cell = source.GetCell (this, path);
							if (cell != null) {
								cell.Frame = new CGRect (0, y, width, h);
								cell.SetSelected (path.Equals (selected), false);
								source.WillDisplay (this, cell, path);
								AddSubview (cell);
								visible.Add (new KeyValuePair<NSIndexPath, UITableViewCell> (path, cell));
							}
						}
						y += h;
					}
					y = AddSectionView (source.GetViewForFooter (this, s), source.TitleForFooter (this, s), source.GetHeightForFooter (this, s), y, width, bottom);
				}
			}
			if (footer != null) {
				footer.Frame = new CGRect (0, y, width, footer.Frame.Height);
				AddSubview (footer);
				y += footer.Frame.Height;
			}
			ContentSize = new CGSize (width, y);
		}

		nfloat AddSectionView (UIView view, string title, nfloat height, nfloat y, nfloat width, nfloat bottom)
		{
			if (height <= 0)
				return y;
			if (view == null && title != null)
				view = new UILabel { Text = title };
			if (view != null && y < bottom) {
				view.Frame = new CGRect (0, y, width, height);
				AddSubview (view);
				sectionViews.Add (view);
			}
			return y + height;
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			if (!loaded)
				ReloadData ();
		}

		/// <summary>The index path of the shown row under the point (in the table's coordinates); null when no row is there.</summary>
		public virtual NSIndexPath IndexPathForRowAtPoint (CGPoint point) => visible.FirstOrDefault (v => v.Value.Frame.Contains (point)).Key;

		// The row's frame in the table: a shown row where its cell is, any other row as high as RowHeight under the rows before it.
		public virtual CGRect RectForRowAtIndexPath (NSIndexPath indexPath)
		{
			var cell = CellAt (indexPath);
			if (cell != null)
				return cell.Frame;
			return new CGRect (0, RowHeight * indexPath.Row, Bounds.Width, RowHeight);
		}
	}

	public class UITableViewCell : UIView
	{
		UILabel textLabel, detailTextLabel;
		UIImageView imageView;
		readonly UIView contentView;

		public UITableViewCell () : this (UITableViewCellStyle.Default, (string) null) { }
		public UITableViewCell (CGRect frame) : base (frame) { contentView = new UIView (Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions }; AddSubview (contentView); }
		public UITableViewCell (NSCoder coder) : this (UITableViewCellStyle.Default, (string) null) { }
		protected internal UITableViewCell (IntPtr handle) : this (UITableViewCellStyle.Default, (string) null) { }
		public UITableViewCell (UITableViewCellStyle style, NSString reuseIdentifier) : this (style, (string) reuseIdentifier) { }

		public UITableViewCell (UITableViewCellStyle style, string reuseIdentifier) : base (new CGRect (0, 0, 320, 44))
		{
			Style = style;
			ReuseIdentifier = reuseIdentifier;
			contentView = new UIView (Bounds) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
			AddSubview (contentView);
		}

		public UITableViewCellStyle Style { get; }
		public virtual string ReuseIdentifier { get; }
		public virtual UIView ContentView => contentView;

		public virtual UILabel TextLabel {
			get {
				if (textLabel == null) {
					textLabel = new UILabel (new CGRect (15, 0, contentView.Bounds.Width - 30, contentView.Bounds.Height)) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
					contentView.AddSubview (textLabel);
				}
				return textLabel;
			}
		}

		/// <summary>Null for the Default style, as on iOS.</summary>
		public virtual UILabel DetailTextLabel {
			get {
				if (detailTextLabel == null && Style != UITableViewCellStyle.Default) {
					detailTextLabel = new UILabel (new CGRect (15, contentView.Bounds.Height / 2, contentView.Bounds.Width - 30, contentView.Bounds.Height / 2)) { AutoresizingMask = UIViewAutoresizing.FlexibleDimensions };
					contentView.AddSubview (detailTextLabel);
				}
				return detailTextLabel;
			}
		}

		public virtual UIImageView ImageView {
			get {
				if (imageView == null) {
					imageView = new UIImageView (new CGRect (15, 0, contentView.Bounds.Height, contentView.Bounds.Height));
					contentView.AddSubview (imageView);
				}
				return imageView;
			}
		}

		public virtual UITableViewCellAccessory Accessory { get; set; }
		public virtual UIView AccessoryView { get; set; }
		public virtual UITableViewCellAccessory EditingAccessory { get; set; }
		public virtual UITableViewCellSelectionStyle SelectionStyle { get; set; } = UITableViewCellSelectionStyle.Blue;
		public virtual UIView BackgroundView { get; set; }
		public virtual UIView SelectedBackgroundView { get; set; }
		public virtual nint IndentationLevel { get; set; }
		public virtual nfloat IndentationWidth { get; set; } = 10;
		public virtual UIEdgeInsets SeparatorInset { get; set; }
		public virtual bool Editing { get; set; }
		public virtual bool Selected { get; set; }
		public virtual bool Highlighted { get; set; }

		public virtual void SetSelected (bool selected, bool animated) => Selected = selected;
		public virtual void SetHighlighted (bool highlighted, bool animated) => Highlighted = highlighted;
		public virtual void SetEditing (bool editing, bool animated) => Editing = editing;
		public virtual void PrepareForReuse () { }
		public virtual void WillTransitionToState (UITableViewCellState mask) { }
		public virtual void DidTransitionToState (UITableViewCellState mask) { }
	}

	public class UITableViewSource : NSObject
	{
		public UITableViewSource () { }
		protected UITableViewSource (NSObjectFlag t) : base (t) { }
		protected internal UITableViewSource (IntPtr handle) : base (handle) { }

		public virtual nint NumberOfSections (UITableView tableView) => 1;
		public virtual nint RowsInSection (UITableView tableview, nint section) => 0;
		public virtual UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath) => null;
		public virtual nfloat GetHeightForRow (UITableView tableView, NSIndexPath indexPath) => tableView.RowHeight;
		public virtual nfloat EstimatedHeight (UITableView tableView, NSIndexPath indexPath) => tableView.RowHeight;
		public virtual string TitleForHeader (UITableView tableView, nint section) => null;
		public virtual string TitleForFooter (UITableView tableView, nint section) => null;
		public virtual UIView GetViewForHeader (UITableView tableView, nint section) => null;
		public virtual UIView GetViewForFooter (UITableView tableView, nint section) => null;
		public virtual nfloat GetHeightForHeader (UITableView tableView, nint section) =>
			TitleForHeader (tableView, section) != null || GetViewForHeader (tableView, section) != null ? tableView.SectionHeaderHeight : 0;
		public virtual nfloat GetHeightForFooter (UITableView tableView, nint section) =>
			TitleForFooter (tableView, section) != null || GetViewForFooter (tableView, section) != null ? tableView.SectionFooterHeight : 0;
		public virtual string [] SectionIndexTitles (UITableView tableView) => null;
		public virtual nint SectionFor (UITableView tableView, string title, nint atIndex) => atIndex;
		public virtual NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath) => indexPath;
		public virtual void RowSelected (UITableView tableView, NSIndexPath indexPath) { }
		public virtual void RowDeselected (UITableView tableView, NSIndexPath indexPath) { }
		public virtual void RowHighlighted (UITableView tableView, NSIndexPath rowIndexPath) { }
		public virtual bool ShouldHighlightRow (UITableView tableView, NSIndexPath rowIndexPath) => true;
		public virtual void AccessoryButtonTapped (UITableView tableView, NSIndexPath indexPath) { }
		public virtual void WillDisplay (UITableView tableView, UITableViewCell cell, NSIndexPath indexPath) { }
		public virtual void CellDisplayingEnded (UITableView tableView, UITableViewCell cell, NSIndexPath indexPath) { }
		public virtual bool CanEditRow (UITableView tableView, NSIndexPath indexPath) => true;
		public virtual bool CanMoveRow (UITableView tableView, NSIndexPath indexPath) => false;
		public virtual UITableViewCellEditingStyle EditingStyleForRow (UITableView tableView, NSIndexPath indexPath) => UITableViewCellEditingStyle.Delete;
		public virtual void CommitEditingStyle (UITableView tableView, UITableViewCellEditingStyle editingStyle, NSIndexPath indexPath) { }
		public virtual string TitleForDeleteConfirmation (UITableView tableView, NSIndexPath indexPath) => "Delete";
		public virtual void MoveRow (UITableView tableView, NSIndexPath sourceIndexPath, NSIndexPath destinationIndexPath) { }
		public virtual nint IndentationLevel (UITableView tableView, NSIndexPath indexPath) => 0;
		public virtual void Scrolled (UIScrollView scrollView) { }
		public virtual void DraggingStarted (UIScrollView scrollView) { }
		public virtual void DraggingEnded (UIScrollView scrollView, bool willDecelerate) { }
		public virtual void DecelerationStarted (UIScrollView scrollView) { }
		public virtual void DecelerationEnded (UIScrollView scrollView) { }
	}
}
