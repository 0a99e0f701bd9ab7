namespace Pelvedor.Services.REST.Pelvedor
{
	/// <summary>
	/// The cmsdatatemplateitems table of an application's data set.
	/// </summary>
	internal static class cmsdatatemplateitems
	{
		internal const string TableName = "cmsdatatemplateitems";
	}
}
