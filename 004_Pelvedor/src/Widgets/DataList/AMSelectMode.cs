namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// How many rows of a list can be chosen at a time.
	/// </summary>
	internal enum AMSelectMode
	{
		SelectNone,
		SelectSingleMode
	}
}
