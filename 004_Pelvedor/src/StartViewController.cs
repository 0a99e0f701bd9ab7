using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The start screen of an app whose items open from one start page; such an app's bars take
	/// the basic style.
	/// </summary>
	internal class StartViewController : UIViewController
	{
	}
}
