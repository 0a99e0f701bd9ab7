using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A row of the account picker (AccountPickerViewController), under its header of the Twitter logo.
	/// </summary>
	internal class AccountSelectionCell : UITableViewCell
	{
		/// <summary>
		/// Height of the picker's header: it holds the logo, whose bottom is at 364.5.
		/// </summary>
		internal const float HEADER_HEIGHT = 365f;
	}
}
