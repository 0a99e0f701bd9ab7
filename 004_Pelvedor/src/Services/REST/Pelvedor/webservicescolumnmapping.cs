namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The webservicescolumnmapping table of an application's data set.
	/// </summary>
	internal static class webservicescolumnmapping
	{
		internal const string TableName = "webservicescolumnmapping";
	}
}
