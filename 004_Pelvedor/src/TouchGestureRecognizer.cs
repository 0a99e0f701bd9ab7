/*
 * Reports when a touch starts and ends through two callbacks, passing whether it ended by
 * cancellation.
 */
using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
	internal class TouchGestureRecognizer : UIGestureRecognizer
	{
		private Action actionBegin;
		private Action<bool> actionEnded;
		private bool canceled;

		internal TouchGestureRecognizer(Action actionBegin, Action<bool> actionEnded = null)
		{
			this.actionBegin = actionBegin;
			this.actionEnded = actionEnded;
		}

		public override void TouchesBegan(NSSet touches, UIEvent evt)
		{
			// Cleared at each new touch, so the flag only describes the current touch.
			canceled = false;
			State = UIGestureRecognizerState.Began;

			if (actionBegin != null)
			{
				actionBegin();
			}
		}

		public override void TouchesMoved(NSSet touches, UIEvent evt)
		{
			State = UIGestureRecognizerState.Changed;
			
		}

		public override void TouchesEnded(NSSet touches, UIEvent evt)
		{
			State = UIGestureRecognizerState.Ended;

			if (actionEnded != null)
			{
				actionEnded(canceled);
			}
		}

		public override void TouchesCancelled(NSSet touches, UIEvent evt)
		{
			canceled = true;

			State = UIGestureRecognizerState.Cancelled;

			if (actionEnded != null)
			{
				actionEnded(canceled);
			}
		}

		/// <summary>
		/// Ignoring a touch ends the gesture as cancelled and reports true to the end callback.
		/// </summary>
		public override void IgnoreTouch(UITouch touch, UIEvent forEvent)
		{
			State = UIGestureRecognizerState.Cancelled;
			canceled = true;

			if (actionEnded != null)
			{
				actionEnded(canceled);
			}
		}
	}
}
