namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The filtertemplatelevels table of an application's data set.
	/// </summary>
	internal static class filtertemplatelevels
	{
		internal const string TableName = "filtertemplatelevels";
	}
}
