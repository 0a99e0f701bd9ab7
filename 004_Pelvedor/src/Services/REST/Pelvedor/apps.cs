namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The apps table of an application's data set: one row per file of an application.
	/// </summary>
	internal static class apps
	{
		internal const string TableName = "apps";

		/// <summary>
		/// The column that holds the drawing number of the application a row belongs to.
		/// </summary>
		internal const string appsWorkFolder = "WorkFolder";

		/// <summary>
		/// The file of the installed applications' data, in the working folder.
		/// </summary>
		internal const string Path = "apps.db3";

		/// <summary>
		/// The column that holds the name of the file a row stands for, in the working folder.
		/// </summary>
		internal const string appsFileName = "FileName";
	}
}
