using System;
using System.Threading.Tasks;

namespace Pelvedor
{
	/// <summary>
	/// Work that follows a task, and the errors of a task told in the log.
	/// </summary>
	static class TaskExtensions
	{
		/// <summary>
		/// Runs the continuation with the task's result on the main loop once the task is done.
		/// </summary>
		internal static Task WithContinuation<T>(this Task<T> task, Action<Task<T>> continuation)
		{
			return task.ContinueWith(t => UIKit.UIApplication.SharedApplication.InvokeOnMainThread(() => continuation(t)));
		}

		/// <summary>
		/// A failure of the task goes to the log instead of being lost.
		/// </summary>
		internal static Task HandleErrors(this Task task)
		{
			return task.ContinueWith(t => {
				if (t.Exception != null)
					Log.Error(t.Exception.GetBaseException().Message);
			});
		}
	}
}
