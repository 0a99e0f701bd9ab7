namespace Pelvedor
{
	internal enum SortDirection
	{
		Ascending,
		Descending
	}
}
