namespace Pelvedor
{
	/// <summary>
	/// The names of the values a layout element links to (e.g. the total of a checkout's footer).
	/// </summary>
	internal static class LinkingKeys
	{
		internal const string Total = "total";
	}
}
