namespace Pelvedor
{
	/// <summary>
	/// The title part of an event's screen; its child "title" shows the event's title.
	/// </summary>
	internal class EventTitleComponent : UIComponent
	{
	}
}
