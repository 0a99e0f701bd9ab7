using System.Collections.ObjectModel;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// Makes the row a detail page shows known to its script, as the screen's selected item.
	/// </summary>
	internal class DetailScriptManager
	{
		readonly WidgetBase screen;

		internal DetailScriptManager(WidgetBase screen)
		{
			this.screen = screen;
		}

		internal void UpdateCurrentItem(ReadOnlyCollection<CMSListContent> collection, int index)
		{
			screen.SelectedItem = collection != null && index >= 0 && index < collection.Count ? collection[index] : null;
		}
	}
}
