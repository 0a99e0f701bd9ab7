using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Helpers of the running application that screens share.
	/// </summary>
	internal static class BaseApplication
	{
		internal static bool IsPad {
			get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad; }
		}

		/// <summary>
		/// The item a page opened next is called by.
		/// </summary>
		internal static ApplicationItem CalledByItem { get; private set; }

		internal static void SetCalledByItem (ApplicationItem item)
		{
			CalledByItem = item;
		}

		/// <summary>
		/// The icon of the image in the app's bundle; a colored icon is drawn in the tint color of
		/// the view showing it (a template image). Null when the bundle has no such image.
		/// </summary>
		internal static UIImage BuildIcon(ApplicationItem item, string imagePath, bool fromBundle, bool colorIcon, string colorKey, int width, int height, bool rounded, bool template)
		{
			var image = string.IsNullOrEmpty(imagePath) ? null : UIImage.FromBundle(imagePath);
			if (image != null && template)
				image = image.ImageWithRenderingMode(UIImageRenderingMode.AlwaysTemplate);
			return image;
		}
	}
}
