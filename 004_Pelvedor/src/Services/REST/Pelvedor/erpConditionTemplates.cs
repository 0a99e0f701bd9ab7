namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The erpConditionTemplates table of an application's data set.
	/// </summary>
	internal static class erpConditionTemplates
	{
		internal const string TableName = "erpConditionTemplates";
	}
}
