using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The look of a table's pull-to-refresh view; a null colour keeps the table's default.
	/// </summary>
	internal class RefreshViewStyle
	{
		internal UIColor BackgroundColor { get; set; }

		internal UIColor TextColor { get; set; }

		internal string FontName { get; set; }
	}
}
