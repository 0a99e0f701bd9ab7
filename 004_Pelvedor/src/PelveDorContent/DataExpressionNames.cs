namespace Pelvedor.PelveDorContent
{
	/// <summary>
	/// Names of the data expressions the widgets add to the content service.
	/// </summary>
	internal static class DataExpressionNames
	{
		internal const string RequestExpression = "RequestExpression";
	}
}
