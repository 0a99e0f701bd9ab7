namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The querycolumnbyservice table of an application's data set.
	/// </summary>
	internal static class querycolumnbyservice
	{
		internal const string TableName = "querycolumnbyservice";
	}
}
