using System;

namespace Pelvedor
{
	/// <summary>
	/// A table cell that carries the action its row runs when selected (see SettingsView).
	/// </summary>
	interface ITableCellsource
	{
		Action OnClick { get; }
	}
}
