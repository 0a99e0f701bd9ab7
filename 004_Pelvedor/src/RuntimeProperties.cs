namespace Pelvedor
{
	/// <summary>
	/// The runtime's files, relative to the installation folder (see FileManager.GetAbsoluteFilePath).
	/// </summary>
	internal static class RuntimeProperties
	{
		internal const string ConfigXMLPath = "Config.xml";

		internal const string InitializationXMLPath = "Initialization.xml";

		internal const string BuildZipPath = "Build.zip";

		/// <summary>
		/// The folder a downloaded application package is unpacked into before it is merged.
		/// </summary>
		internal const string AppUpdatePath = "AppUpdate";
	}
}
