namespace Pelvedor
{
	/// <summary>
	/// Where a list's relation binds: the index of the row last accessed.
	/// </summary>
	internal static class NSIndexingBinder
	{
		internal static int AccessedIndex { get; set; }
	}
}
