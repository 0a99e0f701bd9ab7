namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// How a filter given to a list is applied: SetFilter replaces the one it has.
	/// </summary>
	internal enum AMFilterMode
	{
		SetFilter,
		ClearAll
	}
}
