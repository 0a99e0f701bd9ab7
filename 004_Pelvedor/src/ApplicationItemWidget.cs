using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// An item of the app's tree as a widget: its item and the screen (controller) made for it.
	/// </summary>
	internal class ApplicationItemWidget
	{
		internal ApplicationItemWidget(ApplicationItem applicationItem)
		{
			ApplicationItem = applicationItem;
		}

		internal ApplicationItem ApplicationItem { get; private set; }

		/// <summary>
		/// The name of the widget: its item's name.
		/// </summary>
		internal string Name
		{
			get { return ApplicationItem.Name; }
		}

		internal ApplicationItem GetApplicationItem()
		{
			return ApplicationItem;
		}

		/// <summary>
		/// The item's screen, made on first ask and kept.
		/// </summary>
		internal UIViewController GetWidgetController()
		{
			return ApplicationItem.GetWidgetController();
		}

		internal WidgetBase GetApplicationItemController()
		{
			return ApplicationItem.GetWidgetController() as WidgetBase;
		}

		internal UIViewController WidgetController
		{
			get { return GetWidgetController(); }
		}
	}
}
