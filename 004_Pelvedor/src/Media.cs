using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's bundled media.
	/// </summary>
	internal static class Media
	{
		/// <summary>
		/// The bundled image of the name; null when the bundle has none.
		/// </summary>
		internal static UIImage ResolveImage (string name)
		{
			return UIImage.FromBundle (name);
		}
	}
}
