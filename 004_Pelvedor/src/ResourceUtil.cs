using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The images and views that ship in the app's bundle.
	/// </summary>
	internal static class ResourceUtil
	{
		/// <summary>
		/// The image of that name in the bundle; null when it has none.
		/// </summary>
		internal static UIImage getImageAsset(string name)
		{
			return string.IsNullOrEmpty(name) ? null : UIImage.FromBundle(name);
		}

		/// <summary>
		/// The view named in the bundle, as wide as asked. The app ships no interface files, so it
		/// is an empty view of that name whose content its caller adds.
		/// </summary>
		internal static UIView getResourceViewWidth(NSBundle bundle, string name, NSObject[] owner, int width)
		{
			return new UIView(new CGRect(0, 0, width, 0)) { AccessibilityIdentifier = name };
		}
	}
}
