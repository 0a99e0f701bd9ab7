using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's image sizes.
	/// </summary>
	internal static class DWImageResizer
	{
		/// <summary>
		/// The name of the resource in the screen's size: the @2x variant on a retina screen.
		/// </summary>
		internal static string NormalizeResourceSize (string name)
		{
			return UIScreen.MainScreen.Scale > 1 ? name + "@2x" : name;
		}

		/// <summary>
		/// The image shown where a track has no artwork.
		/// </summary>
		internal static UIImage SmallImageTakeover {
			get { return UIImage.FromBundle ("Blank.png"); }
		}
	}
}
