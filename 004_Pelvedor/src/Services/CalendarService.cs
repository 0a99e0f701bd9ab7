/*
 * Opens the system's event editor for a new calendar event, with the work run through
 * ExecuteDeferredUIAction. Add wraps AddInternal in PerformActionToCalendar. That method creates
 * the event store once and keeps it, asks for event access first on newer systems, and then runs
 * the action. AddToCalendar presents an EKEventEditViewController on the application controller.
 * Its delegate takes the editor out of OpenMessageBlocks and dismisses it when the user finishes.
 */
using System;
using Foundation;
using EventKit;
using EventKitUI;
using UIKit;

namespace Pelvedor.Services
{
	[Preserve(AllMembers = true)]
	class CalendarService : DeferredUIService, ICalendarService
	{	
		/// <summary>
		/// Created on the first action and reused for every later event.
		/// </summary>
		private EKEventStore eventStore;

		public CalendarService()
		{
		}

        public void Add(PropertyBag record)
		{
			PerformActionToCalendar(delegate{ this.AddInternal(record); });
		}

		private void PerformActionToCalendar(System.Action addAction)
		{
			ExecuteDeferredUIAction(delegate
			{
				if (eventStore == null) eventStore = new EKEventStore();
				
				// iOS 6 and later ask for event access first; earlier versions run the action at
				// once inside the deferred call.
				if (UIDevice.CurrentDevice.CheckSystemVersion(6, 0))
				{
                    eventStore.RequestAccess(EKEntityType.Event, (granted, e) =>
					{
						// The callback can arrive off the main thread, so both outcomes go back
						// through ExecuteDeferredUIAction. When access is denied, a warning alert
						// is shown, and its Ok button still runs the action.
						if (granted) ExecuteDeferredUIAction(() => addAction()); else ExecuteDeferredUIAction(() =>
						{
                            UIAlertController alert = UIAlertController.Create("Warning", "Permission not granted", UIAlertControllerStyle.Alert);
                            alert.AddAction(UIAlertAction.Create("Ok", UIAlertActionStyle.Default, (e1) => { addAction(); }));
                            ((UINavigationController)ApplicationController).PresentViewController(alert, true, null);
						});
					});
				}
				else addAction();
			});
		}

		private void AddInternal(PropertyBag record)
		{
			EKEvent ev = EKEvent.FromStore(eventStore);
	
			AddToCalendar(ev);
		}
		
		private void AddToCalendar(EKEvent record)
		{
			var eventController = new EKEventEditViewController();
			
			eventController.EventStore = eventStore;
			eventController.Event = record;
			// The delegate keeps the editor so that Completed can dismiss it.
			eventController.EditViewDelegate = new CreateEventEditViewDelegate(eventController);
			
			MarkViewAndService();
			
			((UINavigationController)ApplicationController).PresentViewController(eventController, true, null);
		}
		
		protected class CreateEventEditViewDelegate : EKEventEditViewDelegate {
			protected EKEventEditViewController eventController;
			
			
			public CreateEventEditViewDelegate (EKEventEditViewController eventController)
			{
				this.eventController = eventController;
			}
			
			public override void Completed (EKEventEditViewController controller, EventKitUI.EKEventEditViewAction action)
			{
				// Runs for every action the editor reports, whether saved, cancelled or deleted.
				OpenMessageBlocks.Remove(controller);
				
				eventController.DismissViewController(true, null);
			}
		}
    }
}
