namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The filtertemplatedrawingnumber table of an application's data set.
	/// </summary>
	internal static class filtertemplatedrawingnumber
	{
		internal const string TableName = "filtertemplatedrawingnumber";
	}
}
