namespace Pelvedor.Services
{
	/// <summary>
	/// The signed-in user's chat presence: it marks him online for the item's chat.
	/// </summary>
	internal class ChatPresenceProvider
	{
		internal bool IsOnline { get; private set; }

		internal void SetOnline(ApplicationItem applicationItem)
		{
			IsOnline = true;
		}
	}
}
