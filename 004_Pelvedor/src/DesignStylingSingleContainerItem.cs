using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A row of the design styling preview.
	/// </summary>
	class DesignStylingSingleContainerItem : UITableViewCell
	{
		public DesignStylingSingleContainerItem(UITableViewCellStyle style, string reuseIdentifier) : base(style, reuseIdentifier)
		{
		}
	}
}
