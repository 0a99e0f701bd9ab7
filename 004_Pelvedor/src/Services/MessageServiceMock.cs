using System;
using System.Collections.Generic;

namespace Pelvedor.Services
{
	/// <summary>
	/// A message service that shows nothing: it keeps the messages it is given, for a simulated
	/// session and tests to read, and answers a question with its first button.
	/// </summary>
	class MessageServiceMock : IMessageService
	{
		readonly List<string> messages = new List<string> ();

		/// <summary>
		/// The messages given so far, as "title: message".
		/// </summary>
		internal IList<string> Messages {
			get {
				lock (messages) {
					return messages.ToArray ();
				}
			}
		}

		public void ShowMessage (string title, string message)
		{
			ShowMessage (title, message, MessageType.Dropdown, 5000);
		}

		public void ShowMessage (string title, string message, MessageType messageType)
		{
			ShowMessage (title, message, messageType, 5000);
		}

		public void ShowMessage (string title, string message, int timeout)
		{
			ShowMessage (title, message, MessageType.Dropdown, timeout);
		}

		public void ShowMessage (string title, string message, MessageType messageType, int timeout)
		{
			lock (messages) {
				messages.Add (string.Format ("{0}: {1}", title, message));
			}
		}

		public void ShowMessage (string title, string message, Action<int> callBack, params string[] buttons)
		{
			ShowMessage (title, message, MessageType.Dropdown, 0);
			if (callBack != null)
				callBack (0);
		}

		/// <summary>
		/// Forgets the messages kept so far.
		/// </summary>
		internal void ClearCache ()
		{
			lock (messages) {
				messages.Clear ();
			}
		}
	}
}
