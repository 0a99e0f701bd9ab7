namespace Pelvedor.Widgets
{
	/// <summary>
	/// The state of the app's chat: whether it may be used (the app's chat is paid for).
	/// </summary>
	internal class ChatState
	{
		internal bool IsEnabled { get; set; }
	}
}
