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
	}
}
