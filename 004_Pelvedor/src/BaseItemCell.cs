using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A list cell that shows one item of a ManagedTableSource itself.
	/// </summary>
	internal class BaseItemCell : UITableViewCell
	{
		/// <summary>
		/// The reuse identifier of the cells of a list with one kind of cell.
		/// </summary>
		internal const string CellIdentifier = "BaseItemCell";

		public BaseItemCell(UITableViewCellStyle style, NSString reuseIdentifier) : base(style, reuseIdentifier)
		{
		}

		/// <summary>
		/// The cell shows the item.
		/// </summary>
		internal virtual void Bind(object item)
		{
		}
	}
}
