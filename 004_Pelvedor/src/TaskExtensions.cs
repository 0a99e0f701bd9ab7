using System;
using System.Threading.Tasks;

namespace Pelvedor
{
	internal static class TaskExtensions
	{
		/// <summary>
		/// Runs the continuation on the main thread once the task has ended.
		/// </summary>
		internal static void WithContinuation<T>(this Task<T> task, Action<Task<T>> continuation)
		{
			task.ContinueWith(t => UtilityMethods.RunOnMainThread(() => continuation(t)));
		}
	}
}
