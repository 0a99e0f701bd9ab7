namespace Pelvedor
{
	/// <summary>
	/// How a view part shows its content: as a detail or as a list.
	/// </summary>
	internal enum CMSTemplate
	{
		Detail,
		List
	}
}
