namespace Pelvedor
{
	/// <summary>
	/// The app's own identity on the device.
	/// </summary>
	static class DWInfo
	{
		internal static string BundleID { get { return Foundation.NSBundle.MainBundle.BundleIdentifier; } }
	}
}
