using System;
using System.Collections.Generic;

using UIKit;
using Foundation;

using Pelvedor;

namespace System
{
    /// <summary>
    /// Table source of a BaseList: one section with a row per item, cells of type TCell bound by
    /// the list (BindCell, then DrawCell) and a tapped row handed to the list's selection.
    /// </summary>
    internal class TableViewSource<T, TCell> : TableViewSource<T> where TCell : UITableViewCell
    {
        readonly BaseList<T, TCell> owner;
        readonly bool enableCellReusing = true;

        SectionTableViewAdapter<T, string, TCell>.GetTitleForHeaderDelegate resolveTitleForHeader;
        SectionTableViewAdapter<T, string, TCell>.CreateViewForHeaderDelegate createViewForHeader;
        SectionTableViewAdapter<T, string, TCell>.HeightForHeaderDelegate heightForHeader;

        public SectionTableViewAdapter<T, string, TCell>.GetTitleForHeaderDelegate ResolveTitleForHeader
        {
            set { resolveTitleForHeader = value; }
        }

        public SectionTableViewAdapter<T, string, TCell>.CreateViewForHeaderDelegate CreateViewForHeader
        {
            set { createViewForHeader = value; }
        }

        public SectionTableViewAdapter<T, string, TCell>.HeightForHeaderDelegate HeightForHeader
        {
            set { heightForHeader = value; }
        }

        public TableViewSource() : base(null)
        {
            _reusableCellIdentifier = typeof(TCell).Name;
        }

        public TableViewSource(BaseList<T, TCell> owner, UITableView tableView, IList<T> list, bool enableCellReusing) : base(list)
        {
            this.owner = owner;
            this.enableCellReusing = enableCellReusing;
            _tableView = tableView;
            _reusableCellIdentifier = typeof(TCell).Name;
            if (owner != null)
                _drawCell = owner.DrawCell;
        }

        public override nint NumberOfSections(UITableView tableView)
        {
            return 1;
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return _list == null ? 0 : _list.Count;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            TCell cell = enableCellReusing ? tableView.DequeueReusableCell(_reusableCellIdentifier) as TCell : null;
            if (cell == null)
                cell = (TCell)Activator.CreateInstance(typeof(TCell), UITableViewCellStyle.Subtitle, typeof(TCell).GetConstructor(new[] { typeof(UITableViewCellStyle), typeof(string) }) != null ? (object)_reusableCellIdentifier : new NSString(_reusableCellIdentifier));

            if (owner != null)
                owner.BindCell(_list[(int)indexPath.Row], cell);
            DoDrawCell(cell, indexPath);
            return cell;
        }

        public override nfloat GetHeightForRow(UITableView tableView, NSIndexPath indexPath)
        {
            if (_getHeight != null)
                return _getHeight(_list[(int)indexPath.Row], tableView, indexPath);
            return CellHeight > 0 ? CellHeight : tableView.RowHeight;
        }

        public override string TitleForHeader(UITableView tableView, nint section)
        {
            return resolveTitleForHeader == null ? null : resolveTitleForHeader(section, tableView, null);
        }

        public override UIView GetViewForHeader(UITableView tableView, nint section)
        {
            return createViewForHeader == null ? null : createViewForHeader(section, tableView, null);
        }

        public override nfloat GetHeightForHeader(UITableView tableView, nint section)
        {
            if (heightForHeader != null)
                return heightForHeader(tableView, section, null);
            // Without a title or a header view the section has no header.
            return TitleForHeader(tableView, section) == null && GetViewForHeader(tableView, section) == null ? 0 : tableView.SectionHeaderHeight;
        }

        /// <summary>
        /// A handler set through OnSelect takes the tap; otherwise the list selects the item.
        /// </summary>
        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            if (_onSelect != null || owner == null)
            {
                base.RowSelected(tableView, indexPath);
                return;
            }

            var index = (int)indexPath.Row;
            if (index >= 0 && index < _list.Count)
            {
                // The row chosen is attached to the list's item (ApplicationItem.Data).
                if (owner.ApplicationItem != null)
                    owner.ApplicationItem.Add(_list[index]);
                owner.InternalDidSelectRow(_list[index], indexPath);
            }
        }

        public override void AccessoryButtonTapped(UITableView tableView, NSIndexPath indexPath)
        {
            if (_onSelectDetailDisclosureButton != null || owner == null)
            {
                base.AccessoryButtonTapped(tableView, indexPath);
                return;
            }

            var index = (int)indexPath.Row;
            if (index >= 0 && index < _list.Count)
                owner.DidSelectDisclosureButton(_list[index], indexPath);
        }

        public TableViewSource(DrawCellDelegate drawCell, string reusableCellIdentifier) : base(null)
        {
            _drawCell = drawCell;
            _reusableCellIdentifier = reusableCellIdentifier;
        }

        /// <summary>
        /// The height of every row.
        /// </summary>
        internal nfloat RowHeight
        {
            set { CellHeight = value; }
        }

        /// <summary>
        /// Raised when a fetch of GetData fails (on the thread that fetched).
        /// </summary>
        internal event EventHandler<UnhandledExceptionEventArgs> UpdateFailed;

        /// <summary>
        /// Fetches the path of the Facebook page proxy ("user/i/{page}", "feed/posts/{page}?..",
        /// "message/comments/all/{post}?..") at the Graph's address with the kept token, at most
        /// count items. A list that comes (the answer's data) becomes the rows of this source and
        /// its table shows them; the request made is handed back when it is of the kind asked for.
        /// </summary>
        internal void GetData<TRequest>(int count, string path, ref TRequest request)
        {
            var address = Pelvedor.Dataconnectors.Facebook.FacebookSetup.GraphUrl + path + (path.Contains("?") ? "&" : "?") + "limit=" + count;
            var source = new FacebookDataSource<Newtonsoft.Json.Linq.JToken>();
            source.SetNewRequest(Pelvedor.Dataconnectors.Facebook.FacebookSetup.CreateFacebookRequest(address));
            Newtonsoft.Json.Linq.JToken answer = null;
            source.ParseHandler = (json, onError) => answer = Newtonsoft.Json.Linq.JToken.Parse(json);
            source.UpdateCompleted += (sender, e) => {
                var data = answer == null ? null : answer["data"] as Newtonsoft.Json.Linq.JArray;
                if (data == null)
                    return;
                var rows = data.ToObject<List<T>>();
                NSRunLoop.Main.BeginInvokeOnMainThread(() => {
                    _list = rows;
                    if (_tableView != null)
                        _tableView.ReloadData();
                });
            };
            source.UpdateFailed += (sender, e) => {
                var args = e as DataSourceUpdateFailedEventArgs;
                UpdateFailed?.Invoke(this, new UnhandledExceptionEventArgs(args != null ? args.Exception : e, false));
            };
            if (source is TRequest)
                request = (TRequest)(object)source;
            source.Update(true);
        }
    }
}
