namespace Pelvedor
{
	/// <summary>
	/// Where a prompt layout is shown: as a row of a list or as a detail form.
	/// </summary>
	enum LocationType
	{
		List,
		Detail
	}
}
