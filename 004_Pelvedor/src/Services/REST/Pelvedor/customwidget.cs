namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The customwidget table of an application's data set.
	/// </summary>
	internal static class customwidget
	{
		internal const string TableName = "customwidget";
	}
}
