using System;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// A screen of the loyalty card's page that others return to.
	/// </summary>
	internal class CCDetailsController : AMBaseController
	{
		public CCDetailsController()
		{
		}

		public CCDetailsController(IntPtr ptr) : base(ptr)
		{
		}

		/// <summary>
		/// The content shown: the item's.
		/// </summary>
		internal object CurrentItem { get; private set; }

		/// <summary>
		/// The screen shows the item (with the row, when one is given).
		/// </summary>
		internal void UpdateFromApplicationItem(ApplicationItem item, CMSListContent row)
		{
			ApplicationItem = item;
			CurrentItem = row ?? item.Source;
			SetTitle(item.DisplayName);
		}
	}
}
