using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Passes the touches of a view on to WhenItIsNotCancelled, unless the touch was cancelled.
	/// </summary>
	internal class TouchHandler
	{
		public Action<TouchHandler, NSSet, UIEvent, bool> WhenItIsNotCancelled { get; set; }

		public void Touch (NSSet touches, UIEvent evt, bool isDown, bool cancelled)
		{
			if (cancelled)
				return;
			WhenItIsNotCancelled?.Invoke (this, touches, evt, isDown);
		}
	}
}
