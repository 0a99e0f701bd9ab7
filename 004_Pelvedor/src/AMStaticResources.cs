using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's shipped resources by key: an image's key is its file name in the bundle.
	/// </summary>
	internal class AMStaticResources
	{
		internal static readonly AMStaticResources Instance = new AMStaticResources();

		/// <summary>
		/// The image of the key; null when the app ships none.
		/// </summary>
		internal UIImage GetImageForKey(string key)
		{
			return UIImage.FromBundle(key);
		}
	}
}
