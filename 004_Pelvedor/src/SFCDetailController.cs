namespace Pelvedor
{
	/// <summary>
	/// The screen of a Chatter feed item's detail (widget SFCDetailFeedItem). Its screen,
	/// SFCFeedItemController, is not built (see README "Left out"), so no item makes one.
	/// </summary>
	abstract class SFCDetailController : WidgetBase
	{
	}
}
