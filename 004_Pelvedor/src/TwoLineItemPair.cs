using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A menu row of two items: the first shows the title, the second a detail or selection mark.
	/// A pair without a second item is a header row.
	/// </summary>
	internal class TwoLineItemPair : ApplicationItem
	{
		internal ApplicationItem FirstItem { get; set; }

		internal ApplicationItem SecondItem { get; set; }

		internal UIColor HighLightColor { get; set; }

		public TwoLineItemPair(ApplicationItem firstItem, ApplicationItem secondItem)
		{
			FirstItem = firstItem;
			SecondItem = secondItem;
			if (firstItem != null)
			{
				Caption = firstItem.Caption;
				Name = firstItem.Name;
				Widget = firstItem.Widget;
				WidgetId = firstItem.WidgetId;
			}
		}

		/// <summary>
		/// Lets both items refresh their rows.
		/// </summary>
		internal void SetNavigation()
		{
			if (FirstItem != null && FirstItem.Navigate != null)
				FirstItem.Navigate(this, EventArgs.Empty);
			if (SecondItem != null && SecondItem.Navigate != null)
				SecondItem.Navigate(this, EventArgs.Empty);
		}
	}
}
