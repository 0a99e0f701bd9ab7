namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The amserializado table of an update package: the serialized objects of an application.
	/// </summary>
	internal static class amserializado
	{
		internal const string TableName = "amserializado";

		/// <summary>
		/// Set (above 0) on the rows that belong to the client, not the server.
		/// </summary>
		internal const string IS_CLIENT = "IS_CLIENT";

		/// <summary>
		/// The file of the object, and the work folder it was installed into.
		/// </summary>
		internal const string amObjectURL = "amObjectURL";

		internal const string amWorkFolder = "WorkFolder";

		/// <summary>
		/// The table of the object previews, with the same columns.
		/// </summary>
		internal const string ampreview = "ampreview";
	}
}
