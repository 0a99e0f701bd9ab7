using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// How an item's entry is shown (ApplicationItem.EntryStyle): whether it is visible, and the values it
	/// holds per control state: the lower values (screen names of a Twitter timeline) and the variable ones
	/// (its hashtags).
	/// </summary>
	internal class ItemEntryStyle
	{
		readonly Dictionary<UIControlState, List<string>> valuesMinimum = new Dictionary<UIControlState, List<string>>();
		readonly Dictionary<UIControlState, List<string>> valuesVariable = new Dictionary<UIControlState, List<string>>();

		internal bool IsVisible { get; set; }

		internal void AddValueMinimum(UIControlState state, string value)
		{
			Add(valuesMinimum, state, value);
		}

		internal void AddValueVariable(UIControlState state, string value)
		{
			Add(valuesVariable, state, value);
		}

		static void Add(Dictionary<UIControlState, List<string>> values, UIControlState state, string value)
		{
			List<string> list;
			if (!values.TryGetValue(state, out list))
				values[state] = list = new List<string>();
			list.Add(value);
		}
	}
}
