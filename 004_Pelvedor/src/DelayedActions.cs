using System;

namespace Pelvedor
{
	/// <summary>
	/// An action waiting for the current page, dropped when a person moves to another page.
	/// </summary>
	internal static class DelayedActions
	{
		static Action currentDelegate;

		internal static void Schedule(Action action)
		{
			currentDelegate = action;
		}

		/// <summary>
		/// Runs the waiting action, if any; it runs once.
		/// </summary>
		internal static void Run()
		{
			var action = currentDelegate;
			currentDelegate = null;
			action?.Invoke();
		}

		/// <summary>
		/// Drops the waiting action without running it.
		/// </summary>
		internal static void ManuallyCleanUpCurrentDelegate()
		{
			currentDelegate = null;
		}
	}
}
