namespace Pelvedor
{
	/// <summary>
	/// The order of two values.
	/// </summary>
	enum ComparisonResult
	{
		Ascending = -1,
		Same = 0,
		Descending = 1
	}
}
