namespace Pelvedor.Services
{
	/// <summary>
	/// A chat message: who sent it to whom, and whether it is read.
	/// </summary>
	internal class ChatMessage
	{
		internal string SenderID { get; set; }

		internal string ReceiverID { get; set; }

		internal bool MarkedAsRead { get; set; }
	}
}
