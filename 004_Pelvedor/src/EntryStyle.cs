namespace Pelvedor
{
	/// <summary>
	/// How a container shows its entries (its item's Enum): as a list, else as icons.
	/// </summary>
	internal enum EntryStyle
	{
		ShowAsList = 1
	}
}
