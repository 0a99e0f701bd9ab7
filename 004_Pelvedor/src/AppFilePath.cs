namespace Pelvedor
{
	/// <summary>
	/// Where the program's own files are.
	/// </summary>
	internal static class AppFilePath
	{
		/// <summary>
		/// The folder of the program: its bundle, where its files are shipped (not a copy of its assembly).
		/// </summary>
		internal static string ExecutablePath
		{
			get { return Foundation.NSBundle.MainBundle.BundlePath; }
		}
	}
}
