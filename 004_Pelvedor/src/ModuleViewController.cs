using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A module's screen: pushing it opens the root's drawer beside it and popping it closes the
	/// drawer.
	/// </summary>
	internal abstract class ModuleViewController : UIViewController
	{
	}
}
