namespace Pelvedor
{
	/// <summary>
	/// The detail screen of a widget's list, in its widget's controller.
	/// </summary>
	internal class DetailController
	{
		/// <summary>
		/// Whether a detail that shows another item starts it from the beginning.
		/// </summary>
		internal static bool IsRewind { get; set; } = true;

		internal DetailController (WidgetController widgetController)
		{
			WidgetController = widgetController;
		}

		internal WidgetController WidgetController { get; private set; }
	}
}
