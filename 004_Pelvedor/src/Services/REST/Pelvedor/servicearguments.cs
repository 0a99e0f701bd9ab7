namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The servicearguments table of an application's data set.
	/// </summary>
	internal static class servicearguments
	{
		internal const string TableName = "servicearguments";
	}
}
