namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The propertydefinitions table of an application's data set.
	/// </summary>
	internal static class propertydefinitions
	{
		internal const string TableName = "propertydefinitions";
	}
}
