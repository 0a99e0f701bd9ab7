using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A view that holds the view a layout loads in its place.
	/// </summary>
	internal class SubviewPlaceholder : UIView
	{
	}
}
