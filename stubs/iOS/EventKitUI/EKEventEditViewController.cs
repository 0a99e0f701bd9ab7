// Stand-in of the iOS SDK: the event editor. It keeps its store, event and delegate and shows an empty
// screen; Completed is called on the delegate when it is told the user's choice.
using System;
using EventKit;
using Foundation;
using UIKit;

namespace EventKitUI
{
	public enum EKEventEditViewAction : long
	{
		Canceled,
		Saved,
		Deleted,
	}

	public class EKEventEditViewController : UINavigationController
	{
		public EKEventEditViewController () { }

		public virtual EKEventStore EventStore { get; set; }
		public virtual EKEvent Event { get; set; }
		public virtual EKEventEditViewDelegate EditViewDelegate { get; set; }

		/// <summary>Ends the editor with the action (stand-in only: what the user's choice does).</summary>
		public void Complete (EKEventEditViewAction action) => EditViewDelegate?.Completed (this, action);
	}

	public abstract class EKEventEditViewDelegate : NSObject
	{
		public abstract void Completed (EKEventEditViewController controller, EKEventEditViewAction action);
	}
}
