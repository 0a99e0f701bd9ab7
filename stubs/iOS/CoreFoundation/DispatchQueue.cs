// Stand-in of the iOS SDK: dispatch queues; the main queue is the stand-in's main run loop.
using System;
using System.Threading.Tasks;
using Foundation;

namespace CoreFoundation
{
	public class DispatchQueue
	{
		readonly bool main;

		DispatchQueue (bool main) { this.main = main; }

		public static DispatchQueue MainQueue { get; } = new DispatchQueue (true);
		public static DispatchQueue DefaultGlobalQueue { get; } = new DispatchQueue (false);
		public static DispatchQueue GetGlobalQueue (DispatchQueuePriority priority) => DefaultGlobalQueue;

		public void DispatchAsync (Action action)
		{
			if (main)
				NSRunLoop.Main.Enqueue (action);
			else
				Task.Run (action);
		}
	}

	public enum DispatchQueuePriority
	{
		High = 2,
		Default = 0,
		Low = -2,
		Background = short.MinValue,
	}
}
