using UIKit;
using Pelvedor.New;

namespace Pelvedor
{
	/// <summary>
	/// The app's own images, by name, from its Images folder.
	/// </summary>
	static class ImageManager
	{
		/// <summary>
		/// Null when the app has no image of that name.
		/// </summary>
		internal static UIImage GetUIImage(string name)
		{
			return U.GetImage("Images/" + name);
		}
	}
}
