using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A screen that pages through its children as a gallery.
	/// </summary>
	internal class GalleryController : UIViewController
	{
	}
}
