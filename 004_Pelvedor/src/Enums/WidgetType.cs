namespace Pelvedor.Enums
{
	/// <summary>
	/// The numbers of the widget types an item's display (ApplicationItem.WidgetType) can name.
	/// </summary>
	internal static class WidgetType
	{
		internal const int Chat = 1001;
		internal const int InternalChatConversation = 1002;
		internal const int Checkout = 1003;
		internal const int PaymentProvider = 1004;
	}
}
