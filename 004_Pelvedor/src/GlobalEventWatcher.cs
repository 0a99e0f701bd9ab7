using System;

namespace Pelvedor
{
	/// <summary>
	/// Tells those who listen that a screen shows new content.
	/// </summary>
	internal static class GlobalEventWatcher
	{
		internal static event Action<object> Notified;

		internal static void Notify(object content)
		{
			Notified?.Invoke(content);
		}
	}
}
