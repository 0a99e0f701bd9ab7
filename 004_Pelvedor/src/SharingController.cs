using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// What is shared of a content item.
	/// </summary>
	internal static class SharingController
	{
		/// <summary>
		/// The item's image (by its ImageId from the app's image cache); null when it has none.
		/// </summary>
		internal static UIImage GenerateImage(CMSListContent item)
		{
			return item == null || string.IsNullOrEmpty(item.ImageId) ? null : AppDelegate.AppImageCache[item.ImageId];
		}
	}
}
