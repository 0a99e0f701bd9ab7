// Stand-in of the iOS SDK: threads; the main thread is the one that first touched the stand-in's main loop.
using System.Threading;

namespace Foundation
{
	public class NSThread : NSObject
	{
		static int mainThreadId = Thread.CurrentThread.ManagedThreadId;

		readonly Thread thread;

		NSThread (Thread thread) { this.thread = thread; }

		/// <summary>Makes the calling thread the main thread (the host does this before it runs the loop).</summary>
		public static void MarkMain () => mainThreadId = Thread.CurrentThread.ManagedThreadId;

		public static bool IsMain => Thread.CurrentThread.ManagedThreadId == mainThreadId;
		public static NSThread Current => new NSThread (Thread.CurrentThread);
		public static NSThread MainThread => new NSThread (null);

		public bool IsMainThread => thread == null || thread.ManagedThreadId == mainThreadId;
		public string Name => thread?.Name;

		public static void SleepFor (double seconds) => Thread.Sleep ((int) (seconds * 1000));
	}
}
