namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The cmsdatatemplatemapping table of an application's data set.
	/// </summary>
	internal static class cmsdatatemplatemapping
	{
		internal const string TableName = "cmsdatatemplatemapping";
	}
}
