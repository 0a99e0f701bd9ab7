namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The servicesData table of an application's data set.
	/// </summary>
	internal static class servicesData
	{
		internal const string servicesDataTableName = "servicesData";
	}
}
