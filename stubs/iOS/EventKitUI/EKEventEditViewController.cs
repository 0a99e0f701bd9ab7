// Stand-in of the iOS SDK: the event editor. It keeps its store, event and delegate and shows the event's
// fields (title, location, start, end, notes) under Cancel and Add; Add saves the event, with what was typed,
// in its store. Completed is called on the delegate with the user's choice (or when it is told one).
using System;
using CoreGraphics;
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

		public override void LoadView ()
		{
			if (TopViewController == null)
				PushViewController (new EventForm (this), false);
			base.LoadView ();
		}

		class EventForm : UIViewController
		{
			readonly EKEventEditViewController editor;
			UITextField title, location, notes;

			public EventForm (EKEventEditViewController editor)
			{
				this.editor = editor;
				Title = "New Event";
				NavigationItem.LeftBarButtonItem = new UIBarButtonItem ("Cancel", UIBarButtonItemStyle.Plain, (s, e) => editor.Complete (EKEventEditViewAction.Canceled));
				NavigationItem.RightBarButtonItem = new UIBarButtonItem ("Add", UIBarButtonItemStyle.Done, (s, e) => Add ());
			}

			public override void ViewDidLoad ()
			{
				var ev = editor.Event;
				nfloat y = 80;
				UITextField Field (string placeholder, string text)
				{
					var field = new UITextField (new CGRect (16, y, View.Bounds.Width - 32, 32)) { Placeholder = placeholder, Text = text };
					View.AddSubview (field);
					y += 44;
					return field;
				}
				title = Field ("Title", ev?.Title);
				location = Field ("Location", ev?.Location);
				foreach (var date in new [] { ("Starts", ev?.StartDate), ("Ends", ev?.EndDate) }) {
					View.AddSubview (new UILabel (new CGRect (16, y, View.Bounds.Width - 32, 32)) { Text = date.Item1 + " " + date.Item2 });
					y += 44;
				}
				notes = Field ("Notes", ev?.Notes);
			}

			void Add ()
			{
				var ev = editor.Event;
				if (ev != null) {
					ev.Title = title.Text;
					ev.Location = location.Text;
					ev.Notes = notes.Text;
					editor.EventStore?.SaveEvent (ev, EKSpan.ThisEvent, out _);
				}
				editor.Complete (EKEventEditViewAction.Saved);
			}
		}
	}

	public abstract class EKEventEditViewDelegate : NSObject
	{
		public abstract void Completed (EKEventEditViewController controller, EKEventEditViewAction action);
	}
}
