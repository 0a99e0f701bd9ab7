using System.Collections.Generic;
using Foundation;
using UIKit;

namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// The rows of a DataList's list view: one cell per record, its name as the title, its
    /// description below and its image; DrawCell may change the cell after that.
    /// </summary>
    internal class DLListTableViewSource : System.TableViewSource<CMSListContent>
    {
        internal const string CellIdentifier = "DLListCell";

        internal DLListTableViewSource(IList<CMSListContent> list, DrawCellDelegate drawCell)
            : base(list, drawCell)
        {
        }

        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return _list == null ? 0 : _list.Count;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var cell = tableView.DequeueReusableCell(CellIdentifier) ?? new UITableViewCell(UITableViewCellStyle.Subtitle, CellIdentifier);
            var item = _list[(int)indexPath.Row];
            cell.TextLabel.Text = item.Name;
            if (cell.DetailTextLabel != null)
            {
                cell.DetailTextLabel.Text = item.Description;
            }
            // The record's image, by its id from the image cache; one still loading shows when it arrives.
            cell.ImageView.Image = string.IsNullOrEmpty(item.ImageId) ? null : AppDelegate.AppImageCache[item.ImageId];
            var loading = cell.ImageView.Image as UIImageProxy;
            if (loading != null)
            {
                loading.AttachListener(cell.ImageView);
            }
            if (_drawCell != null)
            {
                _drawCell(item, cell, indexPath);
            }
            return cell;
        }

        internal int IndexOf(CMSListContent item)
        {
            return _list == null ? -1 : _list.IndexOf(item);
        }

        internal CMSListContent ItemForIndex(NSIndexPath indexPath)
        {
            var row = (int)indexPath.Row;
            return _list == null || row < 0 || row >= _list.Count ? null : _list[row];
        }

        /// <summary>
        /// Deletes a row's record; null when the list deletes none.
        /// </summary>
        internal System.Action<CMSListContent> OnDelete { get; set; }

        /// <summary>
        /// Whether a row's record may be deleted; null lets every one be.
        /// </summary>
        internal System.Func<CMSListContent, bool> CanDelete { get; set; }

        public override bool CanEditRow(UITableView tableView, NSIndexPath indexPath)
        {
            var item = ItemForIndex(indexPath);
            return OnDelete != null && item != null && (CanDelete == null || CanDelete(item));
        }

        public override void CommitEditingStyle(UITableView tableView, UITableViewCellEditingStyle editingStyle, NSIndexPath indexPath)
        {
            if (editingStyle == UITableViewCellEditingStyle.Delete && CanEditRow(tableView, indexPath))
            {
                OnDelete(ItemForIndex(indexPath));
            }
        }
    }
}
