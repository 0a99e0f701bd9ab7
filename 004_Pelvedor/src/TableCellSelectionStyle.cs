using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// How the cells of a list show selection: the cell's selection style and the colours a list
	/// applies to its cells and separators. The defaults are the iOS ones; a clear separator colour
	/// keeps the table's own separator.
	/// </summary>
	internal class TableCellSelectionStyle
	{
		internal UITableViewCellSelectionStyle SelectionStyle { get; set; } = UITableViewCellSelectionStyle.Default;

		internal DWColor SelectionBackgroundColor { get; set; } = new DWColor(0.85f, 0.85f, 0.85f);

		internal DWColor SectionSelectionColor { get; set; } = new DWColor(0, 0, 0, 0);

		internal DWColor SelectionHighlightColor { get; set; } = new DWColor(0, 122 / 255f, 1);
	}
}
