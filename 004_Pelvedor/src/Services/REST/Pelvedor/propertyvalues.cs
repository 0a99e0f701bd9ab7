namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The propertyvalues table of an application's data set.
	/// </summary>
	internal static class propertyvalues
	{
		internal const string TableName = "propertyvalues";
	}
}
