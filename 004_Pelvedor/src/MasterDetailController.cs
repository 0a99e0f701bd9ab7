using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The master-detail screen of a widget (the master): on a phone the pages share the master's
	/// navigation.
	/// </summary>
	internal class MasterDetailController
	{
		readonly UIViewController master;

		internal MasterDetailController(UIViewController master)
		{
			this.master = master;
		}

		/// <summary>
		/// The page is shown over the master: pushed on its navigation, presented when it has none.
		/// </summary>
		internal void AddPage(UIViewController page, Side side)
		{
			var navigation = master.NavigationController;
			if (navigation == null)
			{
				master.PresentViewController(page, true, null);
				return;
			}
			navigation.PushViewController(page, true);
		}
	}
}
