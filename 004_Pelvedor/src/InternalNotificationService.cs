/*
 * Queues notifications and shows them on the main thread. Queue stores a string as Message and any
 * other value as Data, then schedules Show, which drains the whole queue.
 */
using System;
using System.Collections.Generic;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Internal notification service.
	/// </summary>
	internal class InternalNotificationService : IInternalNotificationService
	{
		private static readonly string DefaultBanner;

		private Queue<Notification> queue = new Queue<Notification>();

		public void Queue(Object data)
		{
			var message = data as string;
			if (message != null)
			{
				this.queue.Enqueue(new Notification { Message = message });
			}
			else
			{
				this.queue.Enqueue(new Notification { Data = data });
			}

			// Show is dispatched to the main thread, so the alert views are created there.
			UIApplication.SharedApplication.InvokeOnMainThread(() => this.Show());
		}

		private void Show()
		{
			while (this.queue.Count > 0)
			{
				var notification = this.queue.Dequeue();

				EventHandler handler = null;


				// The cancel handler runs the notification's Action at most once, because it
				// clears the Action after running it.
				handler = (sender, e) =>
				{
					if (notification.Action != null)
						notification.Action();

					notification.Action = null;
				};

				// Only notifications with a Message produce an alert; data-only items are dequeued
				// without showing anything.
				if (notification.Message != null)
				{
					var banner = new UIAlertView(DefaultBanner, notification.Message, null, Services.StringResources.Get(id: Services.StringResources.OKButton));
					banner.Canceled += handler;
					banner.Show();
				}

			}
		}

        private class Notification
		{
			private string message;
			private object data;
			private Action action;
			public string Message
			{
				get { return this.message; }
				set { this.message = value; }
			}

			public object Data
			{
				set { this.data = value; }
			}

			public Action Action
			{
				get { return this.action; }
				set { this.action = value; }
			}
		}
	}
}
