using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor.CellCreator
{
	/// <summary>
	/// Builds the view of a list row from its content: a row-high view of the table's width that
	/// shows the content's title.
	/// </summary>
	class CellFactory
	{
		internal static CellFactory Current { get; } = new CellFactory();

		internal BaseView CreateCell(ListCollectionItem item, UITableView tableView, NSIndexPath indexPath)
		{
			var view = new BaseView(new CGRect(0, 0, tableView.Frame.Width, 44), false) { BackgroundColor = UIColor.Gray };
			view.AddSubview(new UILabel(new CGRect(8, 0, tableView.Frame.Width - 16, 44)) { Text = item.Binding.DefaultTitle });
			return view;
		}
	}
}
