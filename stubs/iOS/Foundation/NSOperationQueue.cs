// Stand-in of the iOS SDK: operation queues; the main queue is the stand-in's main run loop, others run on the thread pool.
using System;
using System.Threading.Tasks;

namespace Foundation
{
	public class NSOperationQueue : NSObject
	{
		readonly bool main;

		public NSOperationQueue () { }
		NSOperationQueue (bool main) { this.main = main; }

		public static NSOperationQueue MainQueue { get; } = new NSOperationQueue (true);
		public static NSOperationQueue CurrentQueue => NSThread.IsMain ? MainQueue : null;

		public virtual nint MaxConcurrentOperationCount { get; set; } = -1;
		public virtual string Name { get; set; }

		public virtual void AddOperation (Action operation)
		{
			if (operation == null)
				return;
			if (main)
				NSRunLoop.Main.Enqueue (operation);
			else
				Task.Run (operation);
		}
	}
}
