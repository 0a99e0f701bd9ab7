namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The cmsDataTemplates table of an application's data set.
	/// </summary>
	internal static class cmsDataTemplates
	{
		internal const string TableName = "cmsDataTemplates";
	}
}
