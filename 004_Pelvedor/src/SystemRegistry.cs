using System;

namespace Pelvedor
{
	/// <summary>
	/// Jobs of the runtime's modules that run once the start-up is done, each under its name.
	/// </summary>
	internal static class SystemRegistry
	{
		/// <summary>
		/// Queues the job after the start-up tasks; urgency 0 is a plain job, above 0 runs before
		/// those waiting.
		/// </summary>
		internal static void Register(Action job, string name, ModuleType module, int urgency)
		{
			TaskQueue.EnqueueTask(module + "." + name, n => job(), urgency > 0);
		}
	}
}
