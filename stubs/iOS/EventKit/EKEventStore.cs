// Stand-in of the iOS SDK: the event store of a device without calendar access: a request for access is
// answered on the main loop with granted false; events made from the store keep what is set.
using System;
using Foundation;

namespace EventKit
{
	public enum EKEntityType : ulong
	{
		Event,
		Reminder,
	}

	public enum EKAuthorizationStatus : long
	{
		NotDetermined,
		Restricted,
		Denied,
		Authorized,
	}

	public delegate void EKEventStoreRequestAccessCompletionHandler (bool granted, NSError error);

	public class EKEventStore : NSObject
	{
		public EKEventStore () { }

		public static EKAuthorizationStatus GetAuthorizationStatus (EKEntityType entityType) => EKAuthorizationStatus.Denied;

		public virtual void RequestAccess (EKEntityType entityType, EKEventStoreRequestAccessCompletionHandler completion)
		{
			if (completion != null)
				NSRunLoop.Main.Enqueue (() => completion (false, null));
		}
	}

	public class EKEvent : NSObject
	{
		EKEvent (EKEventStore store) { EventStore = store; }

		public static EKEvent FromStore (EKEventStore eventStore) => new EKEvent (eventStore);

		public EKEventStore EventStore { get; }
		public virtual string Title { get; set; }
		public virtual string Location { get; set; }
		public virtual string Notes { get; set; }
		public virtual NSDate StartDate { get; set; }
		public virtual NSDate EndDate { get; set; }
		public virtual bool AllDay { get; set; }
	}
}
