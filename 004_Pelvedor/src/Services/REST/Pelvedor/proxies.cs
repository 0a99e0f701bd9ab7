namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The proxies table of an application's data set.
	/// </summary>
	internal static class proxies
	{
		internal const string TableName = "proxies";
	}
}
