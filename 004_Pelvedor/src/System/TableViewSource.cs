/*
 * Binds an in-memory list to a UIKit table view: list index N is row N, cells are styled from a
 * theme and filled by an optional draw delegate, and taps, accessory taps and swipe-deletes become
 * callbacks that receive the list item with its index path. The table's scroll, drag and
 * deceleration callbacks are relayed as .NET events. A trailing load-more row is tracked through
 * an ICanLoadMoreData handler, whose change event moves or removes that row. GetCellForIndex lets
 * column layouts draw single items into any container view. Row lookups ignore the section, except
 * the load-more path, which uses sectionOffset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

using UIKit;
using Foundation;
using CoreGraphics;

using Pelvedor;

namespace System
{
    internal class TableViewSource<T> : UITableViewSource
    {
        protected Style _style;
        protected UIColor _backgroundColor;
        protected UIColor _alternatingBackgroundColor;
        protected UIColor _cellSelectionColor;
        protected UIColor _cellSeperatorColor;
        protected LoadMoreTableViewCell _loadMoreDataCell;
        protected ICanLoadMoreData _loadMoreDataHandler;
        private bool _supportsTheme;
        private bool _allowAlternatingColors;
        protected Action<T, NSIndexPath> _onSelect;
        protected Action<T, NSIndexPath> _onSelectDetailDisclosureButton;
        protected CalculateHeightForRow _getHeight;
        protected DrawCellDelegate _drawCell;
        protected nfloat totalRowHeightCalced;
        protected int heightCalced;
        protected IList<T> _list;
        public nfloat CellHeight;
        private DWImageView _separatorImage;
        private UIColor _separatorColor;
        private NSIndexPath _loadMoreIndicatorIndexPath;
        protected bool hasHeader;
        protected nint sectionOffset;
        private UIView _headerView;

        /// <summary>
        /// Also resets the background to the style's window colour, replacing any themed colour set
        /// earlier; whichever of Style and SupportsTheme is set last decides the background.
        /// </summary>
        internal Style Style
        {
            set
            {
                _style = value;
                _backgroundColor = value.WindowBackgroundColor.ToNative();
            }
        }

        /// <summary>
        /// Turning theme support on replaces the background with the current application colour;
        /// turning it off leaves the background as it was.
        /// </summary>
        internal bool SupportsTheme
        {
            set
            {
                _supportsTheme = value;
                if (_supportsTheme)
                    _backgroundColor = AppColors.Current.WindowBackgroundColor.ToNative();
            }
        }
        /// <summary>
        /// The alternating colour is worked out once, here, by lightening the current background by
        /// 0.1, so Style or SupportsTheme should be set before this or the shade follows the older
        /// background.
        /// </summary>
        internal bool AllowAlternatingColors
        {
            set
            {
                _allowAlternatingColors = value;
                _alternatingBackgroundColor = _backgroundColor.GetDWColor().Lighten(.1f).ToNative();
            }
        }

        public string ReusableStringIdentifier
        {
            set
            {
                // Used as the reuse identifier of the cells GetCellForIndex builds; null when
                // never set.
                _reusableCellIdentifier = value;
            }
        }

        // with drawcell
        public DrawCellDelegate DrawCell { get { return _drawCell; } }

        internal delegate void DrawCellDelegate(T item, UITableViewCell cell, NSIndexPath index);

        protected string _reusableCellIdentifier;
        protected UITableView _tableView;

        internal delegate nfloat CalculateHeightForRow(T item, UITableView tableView, NSIndexPath indexpath);
        public CalculateHeightForRow GetHeightForRowHandler {
            set { _getHeight = value; }
        }

        internal delegate int RowsInSectionDelegate(UITableView tableView, int section);

        /// <summary>
        /// The live list reference, null when none was given; ItemsSource substitutes an empty list
        /// instead.
        /// </summary>
        public IList<T> Data { get { return _list; } }

        /// <summary>
        /// The views a multi-column source has placed for the row it binds last.
        /// </summary>
        internal List<UIView> view = new List<UIView>();

        /// <summary>
        /// The theme key applied to each column view, or null.
        /// </summary>
        internal string formatCellView;

        /// <summary>
        /// The item at the flat index, with a function that draws it into a column view and returns
        /// the drawn view; past the last item that function gives null.
        /// </summary>
        internal Tuple<Func<UIView, UIView>, T> GetCellForIndex(nint index)
        {
            // Bounds are checked once, when the tuple is built; the returned function keeps that
            // answer and the item, so replacing the list later doesn't change what it draws. E.g.
            // with 3 items, index 3 gives a function returning null and default(T).
            bool hasItem = _list != null && index >= 0 && index < _list.Count;
            T item = hasItem ? _list[(int)index] : default(T);
            Func<UIView, UIView> draw = container =>
            {
                if (!hasItem)
                    return null;
                // A new cell is built on each draw rather than dequeued, since no table is
                // involved; it takes the container's bounds.
                var cell = new UITableViewCell(UITableViewCellStyle.Default, _reusableCellIdentifier);
                cell.Frame = container.Bounds;
                cell.TextLabel.Text = item == null ? null : item.ToString();
                // The draw delegate gets the flat index as the row of section 0, the same shape
                // the row callbacks below use.
                if (_drawCell != null)
                    _drawCell(item, cell, NSIndexPath.FromRowSection(index, 0));
                container.AddSubview(cell);
                return cell;
            };
            return Tuple.Create(draw, item);
        }

        /// <summary>
        /// The item at the flat index; the list has one section.
        /// </summary>
        internal T GetItemAt(nint section, nint index)
        {
            // The section argument is ignored; out-of-range or missing data gives default(T).
            return _list != null && index >= 0 && index < _list.Count ? _list[(int)index] : default(T);
        }


        public Action<T, NSIndexPath> OnSelect
        {
            set { _onSelect = value; }
        }

        public DWImageView SeparatorImage
        {
            set
            {
                // The image becomes a repeating pattern colour and goes through SeparatorColor, so
                // ApplyCellStyle replaces it the same way.
                SeparatorColor = UIColor.FromPatternImage(value.Image);
            }
        }

        public UIColor SeparatorColor
        {
            set
            {
                _cellSeperatorColor = value;
            }
        }

        public Action<T, NSIndexPath> OnSelectDetailDisclosureButton
        {
            set { _onSelectDetailDisclosureButton = value; }
        }

        public NSIndexPath LoadMoreIndicatorIndexPath
        {
            get { return _loadMoreIndicatorIndexPath; }
            private set { _loadMoreIndicatorIndexPath = value; }
        }

        public bool CanLoadMoreData
        {
            // False with no handler; otherwise reports the handler's HasMoreData at the moment of
            // reading.
            get { return _loadMoreDataHandler != null && _loadMoreDataHandler.HasMoreData; }
        }

        public virtual void UpdateShowMoreIndicatorIndexPath()
        {
            var currentLoadMoreIndicatorPath = LoadMoreIndicatorIndexPath;

            // The indicator takes the last list item's row in section sectionOffset while more
            // data exists; e.g. 10 items with sectionOffset 0 give (9, 0), and the path becomes
            // null once HasMoreData turns false.
            LoadMoreIndicatorIndexPath = CanLoadMoreData ? NSIndexPath.FromItemSection(_list.Count - 1, sectionOffset) : null;

            if (currentLoadMoreIndicatorPath != LoadMoreIndicatorIndexPath)
            {
                // The new path is already stored, so with no table attached or no superview only
                // the stored path changes and no rows are animated.
                if (_tableView == null || _tableView.Superview == null)
                    return;

                _tableView.BeginUpdates();
                // Only appearing and disappearing are animated: insert when there was no path
                // before, delete when there is none now; a change between two non-null paths runs
                // an empty update block.
                if (currentLoadMoreIndicatorPath == null)
                {
                    _tableView.InsertRows(new[] { LoadMoreIndicatorIndexPath }, UITableViewRowAnimation.Fade);
                }
                else if (LoadMoreIndicatorIndexPath == null)
                {
                    _tableView.DeleteRows(new[] { currentLoadMoreIndicatorPath }, UITableViewRowAnimation.Fade);
                }
                _tableView.EndUpdates();
            }
        }

        /// <summary>
        /// The view under the rows (e.g. a total), as the owner sets it.
        /// </summary>
        public UIView FooterView { get; set; }

        /// <summary>
        /// The rows the source shows.
        /// </summary>
        public IList<T> ItemsSource { get { return _list ?? new List<T>(); } }

        [ObsoleteAttribute("Use tableviewheader property")]
        public UIView HeaderView
        {
            get { return _headerView; }
            set
            {
                // Any assignment marks the source as having a header, null included.
                hasHeader = true;
                _headerView = value;
            }
        }

        #region Delegates

        #region OnDecelerationEnded
        /// <summary>
        /// Each event has its own backing delegate, raised by the matching scroll override below.
        /// </summary>
        UITableViewSourceDecelerationEventHandler onDecelerationEnded;

        public event UITableViewSourceDecelerationEventHandler OnDecelerationEnded
        {
            add
            {
                onDecelerationEnded += value;
            }
            remove
            {
                onDecelerationEnded -= value;
            }
        }
        #endregion

        #region OnDecelerationStarted
        UITableViewSourceDecelerationEventHandler onDecelerationStarted;

        public event UITableViewSourceDecelerationEventHandler OnDecelerationStarted
        {
            add
            {
                onDecelerationStarted += value;
            }
            remove
            {
                onDecelerationStarted -= value;
            }
        }
        #endregion

        #region OnDraggingStarted
        UITableViewSourceDraggingStartedEventHandler onDraggingStarted;

        public event UITableViewSourceDraggingStartedEventHandler OnDraggingStarted
        {
            add
            {
                onDraggingStarted += value;
            }
            remove
            {
                onDraggingStarted -= value;
            }
        }
        #endregion

        #region OnDraggingEnded
        UITableViewSourceDraggingEndedEventHandler onDraggingEnded;

        public event UITableViewSourceDraggingEndedEventHandler OnDraggingEnded
        {
            add
            {
                onDraggingEnded += value;
            }
            remove
            {
                onDraggingEnded -= value;
            }
        }
        #endregion



        #region onscrolled
        EventHandler onScrolled;

        public event EventHandler OnScrolled
        {
            add
            {
                // Delegate.Combine and Delegate.Remove work like the += and -= used by the other
                // events.
                onScrolled = (EventHandler)Delegate.Combine(onScrolled, value);
            }
            remove
            {
                onScrolled = (EventHandler)Delegate.Remove(onScrolled, value);
            }
        }
        #endregion

        #endregion


        internal virtual void SetLoadMoreDataHandler(ICanLoadMoreData loadMoreDataHandler)
        {
            _loadMoreDataHandler = loadMoreDataHandler;
            // Setting a handler doesn't move the indicator itself; the next HasMoreDataChanged
            // does. Passing null makes CanLoadMoreData report false.
            if (loadMoreDataHandler != null)
                _loadMoreDataHandler.HasMoreDataChanged += HandleHasMoreDataChanged;
        }

        void HandleHasMoreDataChanged(object sender, EventArgs e)
        {
            UpdateShowMoreIndicatorIndexPath();
        }

        public void ReloadData(IList<T> list)
        {
            // Only the list reference is swapped; the table isn't reloaded and the load-more path
            // isn't recomputed, so the caller does both.
            _list = list;
        }

        public TableViewSource(IList<T> list)
        {
            _list = list;
        }

        protected internal TableViewSource(IntPtr handle) : base(handle) { }

        public TableViewSource(IList<T> list, DrawCellDelegate drawCell)
        {
            _list = list;
            _drawCell = drawCell;
        }

        public virtual void DoDrawCell(UITableViewCell cell, NSIndexPath indexPath)
        {
            // The draw delegate runs only when one was given, but every cell still gets the
            // default-state transition at the end.
            if (DrawCell != null)
            {
                var index = (int)indexPath.Row;
                if (index >= 0)
                {
                    var item = _list[index];
                    DrawCell(item, cell, indexPath);
                }
            }
            cell.DidTransitionToState(UITableViewCellState.DefaultMask);
        }

        Func<T, NSIndexPath, bool> deleteCanDeleteWithIndexDelegate;
        public Func<T, NSIndexPath, bool> CanDeleteDelegate
        {
            set { deleteCanDeleteWithIndexDelegate = value; }
        }

        Action<T, NSIndexPath> deleteWithIndexDelegate;
        public Action<T, NSIndexPath> DeleteWithIndexPathDelegate
        {
            set { deleteWithIndexDelegate = value; }
        }

        public override void CommitEditingStyle(UITableView tableView, UITableViewCellEditingStyle editingStyle, NSIndexPath indexPath)
        {
            var index = (int)indexPath.Row;

            if (index >= 0)
            {
                var item = _list[index];
                if (editingStyle == UITableViewCellEditingStyle.Delete && deleteWithIndexDelegate != null)
                {
                    // Deletion needs the Delete style and a delete delegate; a missing guard
                    // counts as permission, while a guard returning false keeps that item.
                    // Removing the item from the list and the row from the table is left to the
                    // delete delegate.
                    if (deleteCanDeleteWithIndexDelegate == null || deleteCanDeleteWithIndexDelegate(item, indexPath) != false)
                        deleteWithIndexDelegate(item, indexPath);
                }
            }
        }

        public void DoRowSelect(int row, bool startSelectDelegate, UITableView table = null)
        {
            var indexPath = NSIndexPath.FromRowSection(row, 0);

            // With startSelectDelegate the row goes through RowSelected, which deselects it and
            // calls OnSelect; otherwise the table only selects it and scrolls it to the top, and
            // UIKit doesn't call selection callbacks for programmatic selection. The attached
            // table is preferred over the argument, and the row is always in section 0.
            if (startSelectDelegate)
                RowSelected(_tableView ?? table, indexPath);
            else
                (_tableView ?? table).SelectRow(indexPath, true, UITableViewScrollPosition.Top);
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {

            var index = (int)indexPath.Row;
            if (index >= 0)
            {
                var item = _list[index];
                // Deselection happens only when an OnSelect handler exists, so without one a
                // tapped row stays highlighted.
                if (_onSelect != null)
                {
                    tableView.DeselectRow(indexPath, true);
                    _onSelect(item, indexPath);
                }
            }
        }

        public override void AccessoryButtonTapped(UITableView tableView, NSIndexPath indexPath)
        {
            var index = (int)indexPath.Row;
            if (index >= 0)
            {
                var item = _list[index];
                // Same pattern as RowSelected: without an accessory handler the row is neither
                // deselected nor reported.
                if (_onSelectDetailDisclosureButton != null)
                {
                    tableView.DeselectRow(indexPath, true);
                    _onSelectDetailDisclosureButton(item, indexPath);
                }
            }
        }


        public override void Scrolled(UIScrollView scrollView)
        {
            // Raised only while exactly one finger is on the pan recogniser; momentum after
            // release and programmatic scrolling report zero touches and are skipped.
            if (scrollView.PanGestureRecognizer.NumberOfTouches == 1)
                onScrolled?.Invoke(this, EventArgs.Empty);
        }

        public override void DecelerationEnded(UIScrollView scrollView)
        {
            // The event args carry the attached table, not the scroll view passed in.
            onDecelerationEnded?.Invoke(this, new UITableViewSourceDecelerationEventArgs(_tableView, scrollView));
        }

        public override void DecelerationStarted(UIScrollView scrollView)
        {
            (scrollView as UITableView)?.ReloadRows((scrollView as UITableView)?.IndexPathsForVisibleRows, UITableViewRowAnimation.None);

            // Visible rows have just been rebound without animation, so handlers see fresh cells;
            // a scroll view that isn't a table skips the reload but still raises the event.
            onDecelerationStarted?.Invoke(this, new UITableViewSourceDecelerationEventArgs(_tableView, scrollView));
        }

        public override void DraggingStarted(UIScrollView scrollView)
        {
            onDraggingStarted?.Invoke(this, new UITableViewSourceDraggingStartedEventArgs(_tableView));
        }

        public override void DraggingEnded(UIScrollView scrollView, bool willDecelerate)
        {
            onDraggingEnded?.Invoke(this, new UITableViewSourceDraggingEndedEventArgs(_tableView, willDecelerate));
        }

        public override void WillDisplay(UITableView tableView, UITableViewCell cell, NSIndexPath indexPath)
        {
            // Each cell is returned to its default state just before it appears, the same call
            // DoDrawCell ends with.
            cell.DidTransitionToState(UITableViewCellState.DefaultMask);
        }

        public void ApplyCellStyle(UITableViewCell cell)
        {
            // Nothing is styled until a table is attached; Style must also have been set, since
            // its selection settings are read below.
            if (_tableView == null)
                return;

            cell.SelectionStyle = _style.TableCellSelection.SelectionStyle;
            // Selection and separator colours are re-read from the style on each call, replacing
            // any SeparatorColor or SeparatorImage value set before.
            _cellSelectionColor = _style.TableCellSelection.SelectionBackgroundColor.ToNative();
            _cellSeperatorColor = _style.TableCellSelection.SectionSelectionColor.ToNative();

            // Background, tint, zero separator inset and the table's separator colour apply only
            // when alternating colours are allowed; otherwise only the selection style changes.
            if (_allowAlternatingColors)
            {
                // apply colors to cell
                cell.BackgroundColor = _backgroundColor;
                cell.TintColor = _style.TableCellSelection.SelectionHighlightColor.ToNative();
                cell.SeparatorInset = new UIEdgeInsets(0, 0, 0, 0);

                // A clear separator colour leaves the table's current separator colour as it is.
                if (_cellSeperatorColor != UIColor.Clear)
                    _tableView.SeparatorColor = _cellSeperatorColor;
            }
        }

        public void SetCellBackgroundColor(UITableViewCell cell, NSIndexPath indexPath)
        {
            // Odd rows, zero-based, get the lighter colour only when both this source and the
            // application in front enable alternation; e.g. rows 1, 3 and 5 are lightened.
            if (indexPath.Row % 2 != 0 && _allowAlternatingColors && Pelvedor.Services.ContextService.Context.GetApplicationOrNull()?.AlternatingBackgroundColors == true)
            {
                cell.BackgroundColor = _alternatingBackgroundColor;
            }
            else
            {
                cell.BackgroundColor = _backgroundColor;
            }
        }

        /// <summary>
        /// Scrolls the table to the last row, when it has rows.
        /// </summary>
        internal void ScrollToLastItem(bool animated, UITableViewScrollPosition position)
        {
            // Returns quietly with no table, no list or an empty list; otherwise, e.g. with 5
            // items, it scrolls to row 4 of section 0.
            if (_tableView == null || _list == null || _list.Count == 0)
                return;
            _tableView.ScrollToRow(NSIndexPath.FromRowSection(_list.Count - 1, 0), position, animated);
        }
    }
}
