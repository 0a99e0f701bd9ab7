using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Checks of the device's iOS version.
	/// </summary>
	internal static class OSVersionCheck
	{
		/// <summary>
		/// Whether the device runs the given major version of iOS or later.
		/// </summary>
		internal static bool OSMajorVersion(int major)
		{
			return UIDevice.CurrentDevice.CheckSystemVersion(major, 0);
		}

		/// <summary>
		/// Whether the device runs iOS 7 (any 7.x).
		/// </summary>
		internal static bool OsIsIos7()
		{
			return OSMajorVersion(7) && !OSMajorVersion(8);
		}
	}
}
