namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The erpOperations table of an application's data set.
	/// </summary>
	internal static class erpOperations
	{
		internal const string TableName = "erpOperations";
	}
}
