// Stand-in of Xamarin.iOS's UIKitSynchronizationContext: work posted to the main thread's context
// (e.g. a task continuation on TaskScheduler.FromCurrentSynchronizationContext) is queued on the
// stand-in's main loop.
using System.Threading;
using Foundation;

namespace UIKit
{
	public class UIKitSynchronizationContext : SynchronizationContext
	{
		public override void Post (SendOrPostCallback d, object state) => NSRunLoop.Main.Enqueue (() => d (state));

		public override void Send (SendOrPostCallback d, object state) => NSRunLoop.Main.Invoke (() => d (state));

		public override SynchronizationContext CreateCopy () => new UIKitSynchronizationContext ();
	}
}
