using System;

namespace Pelvedor
{
	/// <summary>
	/// Short calls for work that must run in a certain place.
	/// </summary>
	internal static class SimpleCall
	{
		/// <summary>
		/// Queues the action on the main loop, where views may be touched.
		/// </summary>
		internal static void OnMainThread(Action action)
		{
			Runtime.DispatchToMainThread(action);
		}
	}
}
