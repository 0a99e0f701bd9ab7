namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The erptables table of an application's data set.
	/// </summary>
	internal static class erptables
	{
		internal const string TableName = "erptables";
	}
}
