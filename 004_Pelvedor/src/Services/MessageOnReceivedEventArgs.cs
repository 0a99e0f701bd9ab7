using System;

namespace Pelvedor.Services
{
	/// <summary>
	/// A chat message has arrived.
	/// </summary>
	internal class MessageOnReceivedEventArgs : EventArgs
	{
		internal MessageOnReceivedEventArgs(ChatMessage message)
		{
			Message = message;
		}

		internal ChatMessage Message { get; }
	}
}
