namespace Pelvedor
{
	/// <summary>
	/// Names of the files the runtime keeps in the working folder of an application.
	/// </summary>
	internal static class ConstantData
	{
		/// <summary>
		/// The update package as downloaded from the server.
		/// </summary>
		internal const string ITEM_ServerUpdate = "serverupdate.xml";

		/// <summary>
		/// The extension of the hash files of an installed update.
		/// </summary>
		internal const string EXTENSION_HASH = ".hash";
	}
}
