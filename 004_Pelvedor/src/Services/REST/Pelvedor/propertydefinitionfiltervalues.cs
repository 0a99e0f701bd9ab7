namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The propertydefinitionfiltervalues table of an application's data set.
	/// </summary>
	internal static class propertydefinitionfiltervalues
	{
		internal const string TableName = "propertydefinitionfiltervalues";
	}
}
