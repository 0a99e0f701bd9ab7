namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The storageinformation table of an update package: the databases of the application, keyed
	/// by name.
	/// </summary>
	internal static class storageinformation
	{
		internal const string TableName = "storageinformation";

		internal const string appsDBInformation = "appsDBInformation";
	}
}
