namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The filtertemplates table of an application's data set.
	/// </summary>
	internal static class filtertemplates
	{
		internal const string TableName = "filtertemplates";
	}
}
