namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The filtertemplateItemsContent table of an application's data set.
	/// </summary>
	internal static class filtertemplateItemsContent
	{
		internal const string TableName = "filtertemplateItemsContent";
	}
}
