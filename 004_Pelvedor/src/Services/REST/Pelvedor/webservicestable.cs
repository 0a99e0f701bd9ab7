namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The webservicestable table of an application's data set.
	/// </summary>
	internal static class webservicestable
	{
		internal const string TableName = "webservicestable";
	}
}
