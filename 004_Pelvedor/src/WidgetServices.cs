namespace Pelvedor
{
	/// <summary>
	/// The services a widget's screen works with, handed on to the screens it opens.
	/// </summary>
	internal class WidgetServices
	{
		internal WidgetServices(WidgetBase screen)
		{
			ActionService = new ActionService(screen);
		}

		internal ActionService ActionService { get; private set; }
	}
}
