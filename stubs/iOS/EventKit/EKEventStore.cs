// Stand-in of the iOS SDK: the event store of a device with a calendar: a request for access is answered on the
// main loop with granted true; events made from the store keep what is set, and a saved event is kept in the app's
// data folder (Calendar/Events.xml in its documents folder), after the events saved before.
using System;
using System.IO;
using System.Xml.Linq;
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

	public enum EKSpan : long
	{
		ThisEvent,
		FutureEvents,
	}

	public delegate void EKEventStoreRequestAccessCompletionHandler (bool granted, NSError error);

	public class EKEventStore : NSObject
	{
		public EKEventStore () { }

		public static EKAuthorizationStatus GetAuthorizationStatus (EKEntityType entityType) => EKAuthorizationStatus.Authorized;

		public virtual void RequestAccess (EKEntityType entityType, EKEventStoreRequestAccessCompletionHandler completion)
		{
			if (completion != null)
				NSRunLoop.Main.Enqueue (() => completion (true, null));
		}

		/// <summary>The file in the app's data folder that keeps the saved events.</summary>
		public static string EventsFile => Path.Combine (System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal), "Calendar", "Events.xml");

		public virtual bool SaveEvent (EKEvent theEvent, EKSpan span, out NSError error)
		{
			error = null;
			if (theEvent == null)
				throw new ArgumentNullException (nameof (theEvent));
			lock (typeof (EKEventStore)) {
				Directory.CreateDirectory (Path.GetDirectoryName (EventsFile));
				var events = File.Exists (EventsFile) ? XDocument.Load (EventsFile) : new XDocument (new XElement ("Events"));
				events.Root.Add (new XElement ("Event",
					new XElement ("Title", theEvent.Title), new XElement ("Location", theEvent.Location), new XElement ("Notes", theEvent.Notes),
					new XElement ("StartDate", theEvent.StartDate?.ToString ()), new XElement ("EndDate", theEvent.EndDate?.ToString ()),
					new XElement ("AllDay", theEvent.AllDay)));
				events.Save (EventsFile);
			}
			return true;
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
