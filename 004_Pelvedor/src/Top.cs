using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// Addresses of the runtime's own files.
	/// </summary>
	internal static class Top
	{
		/// <summary>
		/// The file address of the folder of the runtime's default assets (the bundle's folder).
		/// </summary>
		internal static readonly string FileSchemeDefaultAssets = "file://" + NSBundle.MainBundle.BundlePath + "/";
	}
}
