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

		/// <summary>
		/// The app's folders on the device.
		/// </summary>
		internal static class Folders
		{
			internal static readonly AppFolder Data = new AppFolder(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Pelvedor", "Data"));
		}

		/// <summary>
		/// The names of the app's sub folders.
		/// </summary>
		internal static class SubDir
		{
			internal const string Log = "Log";
		}
	}
}
