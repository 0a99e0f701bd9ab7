namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The proxyparametersvalues table of an application's data set.
	/// </summary>
	internal static class proxyparametersvalues
	{
		internal const string TableName = "proxyparametersvalues";
	}
}
