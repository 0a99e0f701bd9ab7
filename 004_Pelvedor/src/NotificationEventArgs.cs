/*
 * Carries a notification's message and a numeric level.
 */
using System;

namespace Pelvedor
{
	internal class NotificationEventArgs : EventArgs
	{
		public int Level { get; set; }
		public string Message { get; set; }
	}
}
