namespace Pelvedor
{
	/// <summary>
	/// A menu row that shows an item together with a control of its own (a switch, a field).
	/// </summary>
	internal class ControlPair<TItem, TControl> : ApplicationItem where TItem : ApplicationItem
	{
		internal TItem Item { get; set; }

		internal TControl Control { get; set; }
	}
}
