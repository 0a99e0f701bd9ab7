using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A screen drawn over the content that opens and closes together with the side menu.
	/// </summary>
	internal class OverlayDrawer : UIViewController
	{
		internal bool IsOpen { get; private set; }

		internal virtual void Toggle(bool open)
		{
			IsOpen = open;
			View.Hidden = !open;
		}
	}
}
