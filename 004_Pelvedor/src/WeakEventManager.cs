using System;
using System.Reflection;

namespace Pelvedor
{
	/// <summary>
	/// Subscribes handlers to events without the event's owner keeping the handler's target alive.
	/// </summary>
	internal static class WeakEventManager
	{
		/// <summary>
		/// Calls the action whenever the event (an EventHandler) of the source is raised, for as
		/// long as the action's target lives; then the subscription removes itself.
		/// </summary>
		internal static void AddWeakEvent(EventInfo eventInfo, Action action, object source)
		{
			var target = new WeakReference(action.Target);
			var method = action.Method;
			bool isStatic = action.Target == null;
			EventHandler forwarder = null;
			forwarder = (sender, e) =>
			{
				var alive = target.Target;
				if (!isStatic && alive == null)
				{
					eventInfo.GetRemoveMethod(true).Invoke(source, new object[] { forwarder });
					return;
				}
				method.Invoke(alive, null);
			};
			eventInfo.GetAddMethod(true).Invoke(source, new object[] { forwarder });
		}
	}
}
