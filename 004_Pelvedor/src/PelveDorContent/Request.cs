namespace Pelvedor.PelveDorContent
{
	/// <summary>
	/// A request for the content of a named data expression; ForceRefresh bypasses what is kept.
	/// </summary>
	internal class Request
	{
		internal string ExpressionName { get; set; }

		internal bool ForceRefresh { get; set; }
	}
}
