using Pelvedor.Widgets;

namespace Pelvedor
{
	/// <summary>
	/// The list page that a filter screen filters: its controller, and the reading again of the rows
	/// of that controller when the filters change.
	/// </summary>
	internal class ListWidget
	{
		internal ListWidget (DLController widgetController)
		{
			WidgetController = widgetController;
		}

		internal DLController WidgetController { get; private set; }

		/// <summary>
		/// Reads the controller's rows again, as its filters now give them.
		/// </summary>
		internal void UpdateWidgetControllerTree (DLController controller)
		{
			controller.UpdateDataSource ();
		}
	}
}
