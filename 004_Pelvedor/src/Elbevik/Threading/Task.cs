using System;

namespace Elbevik.Threading
{
	/// <summary>
	/// Runs work on a pool thread.
	/// </summary>
	static class Task
	{
		public static void Run(Action action)
		{
			System.Threading.Tasks.Task.Run(action);
		}
	}
}
