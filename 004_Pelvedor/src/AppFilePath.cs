namespace Pelvedor
{
	/// <summary>
	/// Where the program's own files are.
	/// </summary>
	internal static class AppFilePath
	{
		/// <summary>
		/// The folder of the program.
		/// </summary>
		internal static string ExecutablePath
		{
			get { return System.IO.Path.GetDirectoryName(typeof(AppFilePath).Assembly.Location); }
		}
	}
}
