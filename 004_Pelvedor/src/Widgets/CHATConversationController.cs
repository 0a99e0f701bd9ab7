/*
 * Shows the messages between the current user and one other party, with a text input for replies.
 * ViewDidAppear sends download results to HandleResult, refreshes, reloads the saved "DefaultFeed"
 * order from the persistent store and starts a polling timer; ViewDidDisappear stops the timer and
 * saves that order under the same key. Send posts the typed text to the messaging server on a
 * background task and, back on the calling context, clears the input and refreshes. HandleResult
 * keeps only the rows that belong to the other party before the base class displays them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

using Pelvedor.Services;

using Pelvedor.Enums;
using int32 = System.Int32;
using Pelvedor.DataModel;
using System.Threading;
using System.Threading.Tasks;

namespace Pelvedor.Widgets
{
	[WidgetAttribute("InternalChatConversation", WidgetType.InternalChatConversation, "Conversation controller")]
	internal class CHATConversationController : TemplateBaseListWithTextInput
	{
		private int oldCount;
		/// <summary>
		/// Created on the first StartUpdateTask call and kept afterwards, so later calls restart
		/// this same timer instead of making a new one.
		/// </summary>
		private PulseTimer updateTask;
		/// <summary>
		/// True only while base.HandleResult shows a new result, and false again once it returns.
		/// </summary>
		private bool suppressSound;
		private bool suppressUpdates;

		public CHATConversationController() : base()
		{
		}

		protected CHATConversationController(IntPtr ptr) : base(ptr)
		{
		}

		#region Application is loaded initially
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
		}

		protected override void ViewDidStart()
		{
			base.ViewDidStart();
		}
		#endregion

		#region Download activity mode
		internal override void BindData()
		{
			// When there is no downloader, no callback is set and results from a refresh do not
			// reach HandleResult.
			if (downloader != null)
			{
				downloader.CallbackHandler = HandleResult;
			}
		}

		/// <summary>
		/// Overridden with an empty body, so the base class's version of this step does not run for
		/// conversations.
		/// </summary>
		protected override void PlaatsAnnulerenButton()
		{
			// dont show it
		}
		#endregion

		internal override void CleanUp()
		{
			base.CleanUp();
		}

		public override void ViewDidDisappear(bool animated)
		{
			base.ViewDidDisappear(animated);
			// Polling stops first, so no timer refresh starts after the screen has left.
			StopUpdateTask();

			string data = DataManager.ClassContainers["CMSListContent"].GetOrderedFeedAsString("DefaultFeed");

			// A null feed writes nothing, and the value saved earlier under this key stays in the
			// store.
			if (data != null)
			{
				PersistentStore.SetValue("CMSListContent:ConversationsOverview:DefaultFeed", data);
			}
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			// The callback is bound before the refresh, so the refreshed rows go through this
			// class's HandleResult filter.
			BindData();

			// Refresh here in the correct order
			RefreshData ();

			string data = PersistentStore.GetValue("CMSListContent:ConversationsOverview:DefaultFeed");

			if (data != null)
			{
				// The stored order is read back under the same key that ViewDidDisappear writes.
				DataManager.ClassContainers["CMSListContent"].LoadOrderedFeedFromString("DefaultFeed", data);
			}

			// The conversation polls for answers while it shows.
			StartUpdateTask();
		}

		protected override void ShowBusyView()
		{
			this._busyView.Start();
		}

		protected override void HideBusyView()
		{
			this._busyView.Stop ();
		}
		
		#region Event Handlers
		protected override void Send(string text)
		{
			// IsSending stays true until the continuation after the background send sets it back
			// to false.
			base.Send(text);

			// Disable
			IsSending = true;

			UpdateSaveButton(text);

			int limit = 750;
			string[] sources = new[] {text};

			// Only texts strictly longer than 750 characters are split, so a text of exactly 750
			// characters is sent as one message.
			if (text.Length > limit)
				sources = TextSplitterHelper.SplitString(text, limit);

			Task.Run(delegate
			{
				foreach (var source in sources)
				{
					string controllerName = string.Empty;

					// A Chat item always posts to the fixed conversation path; any other item
					// posts to its Filename, with the messaging server prepended unless the
					// Filename already starts with it (case-insensitive).
					if (ApplicationItem.WidgetType == WidgetType.Chat)
						controllerName = Constants.MessagingServer + "/" + "CHATConversationController";
					else
					{
						controllerName = ApplicationItem.Filename;

						if (!controllerName.StartsWith(Constants.MessagingServer, StringComparison.OrdinalIgnoreCase))
							controllerName = Constants.MessagingServer + "/" + controllerName;
					}

					var url = controllerName + "?id=" + ContentProvider.GetFilterValue("filter3");
					
					try
					{
						// Do save operation
						using (var services = Engine.GetServicesContext(ServicesContextOption.AllowUIThreadFallback, ExecutionContext))
						{
							using (var httpService = services.HttpService)
							{
								var result = ApplicationUser.CurrentApplicationUser.SendMessage(httpService, url, source);

								// A failed result and an exception lead to the same yes/no prompt;
								// answering yes calls Send with the whole original text, so every
								// piece is sent again, and each failed piece opens its own prompt.
								if (!result.Succeeded)
									AlertHelper.ExecuteOnMainThreadAsync(() => AlertHelper.WarningYesNo("Unable to send your message", "Resend now?", (flag) => ApplicationMain.Instance.MainUserInterface.GetExecutingController().BeginInvokeOnMainThread(() => { if (flag) Send(text); })));
							}
						}
					}
					catch (Exception exception)
					{
						Debug.Error("{0}: {1}, {2}", "Unable to sent message", exception.GetType().Name, exception.StackTrace);
						AlertHelper.ExecuteOnMainThreadAsync(() => AlertHelper.WarningYesNo("Unable to send your message", "Resend now?", (flag) => ApplicationMain.Instance.MainUserInterface.GetExecutingController().BeginInvokeOnMainThread(() => { if (flag) Send(text); })));
					}
				}

			}).ContinueWith(delegate {
				// Runs on the synchronization context captured when Send was called, so the input
				// view and button are updated on that thread.
				TextInputView.AttributedText = new NSAttributedString("");
				UpdateSaveButton("");

				// Enable
				IsSending = false;

				RefreshData ();
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
		#endregion
		
		#region Core Methods

		#region Data handling
		protected override void HandleResult(IList<CMSListContent> result)
		{
			// Stops the pull-to-refresh spinner when this result came from a pull.
			if (PullToRefreshControl.Refreshing)
				PullToRefreshControl.EndRefreshing();

			// Chose to temporarily disable with faster polling
			suppressSound = true;

			// Looks up the other party by the "extended" filter value under
			// ApplicationUser.ItemTypeName, or "ApplicationUser" when that name is null; if that
			// finds nothing, it looks up the "filter3" value instead.
			var secondParty = DataManager.FindEntity(ApplicationUser.ItemTypeName ?? "ApplicationUser", ContentProvider.GetFilterValue("extended")) ?? DataManager.FindEntity("ApplicationUser", ContentProvider.GetFilterValue("filter3"));

			// Rows whose Identifier is zero are dropped before the party check.
			result = result.Where(p => p.Identifier != default(int32)).ToList();

			result = result.Where (p => {

				// A row is matched on its "User" property when it has one, otherwise on
				// "ReferencedUser"; when no other party was found, every row is dropped and an
				// empty list is shown.
				var property = p.Properties.ContainsKey("User") ? "User" : "ReferencedUser";

				return secondParty != null && secondParty.Properties["Identifier"].Cast<string>().Equals(p.Properties[property].Cast<string>());

			}).ToList();

			// Display new
			base.HandleResult(result);

			suppressSound = false;
		}

		private void SetupSortExpressions()
		{
			// Builds a "DefaultFeed" expression sorted by modification date, newest first, for the
			// item's first content definition; First throws when the item has no content
			// definitions.
			var dataExpression = new DataExpression()
			{
				ExpressionName = "DefaultFeed",
				TargetEntityName = ApplicationItem.ContentDefinitions.First().Reference,
				ExpressionString = "sort=modificationdate desc"
			};

			ContentProvider.Expressions.Add(dataExpression);
		}
		#endregion
		#endregion

		private void SaveLastSeen()
		{
		}

		private void StopUpdateTask()
		{
			// The timer is only stopped here, not discarded, so StartUpdateTask can start it
			// again.
			if (updateTask != null)
				updateTask.Stop();
		}

		private void StartUpdateTask()
		{
			StopUpdateTask();

			if (updateTask == null)
			{
				var applicationUserInstance = ApplicationUser.CurrentApplicationUser;

				// The interval is chosen once, when the timer is made: 5 seconds for a logged-in
				// user and 30 otherwise. A later login or logout does not change it.
				updateTask = new PulseTimer(delegate { RefreshData (); }, applicationUserInstance != null && applicationUserInstance.IsLoggedIn ? 5.0 : 30.0);
			}
			else
				updateTask.Start();
		}

		private void PlaySystemSound()
		{
			// iOS does not allow us to play sounds in background thread, so we exec via invokeOnMainThread
			BeginInvokeOnMainThread(delegate {

				try
				{
					// A missing "message-received" player means no sound plays; any exception is
					// logged and not rethrown.
					var player = AudioService.Shared.Get("message-received");

					if (player != null)
						player.Play();
				}
				catch (Exception exception)
				{
					Debug.Error("{0}: {1}, {2}", "Unable to play system sound", exception.GetType().Name, exception.StackTrace);
				}
			});
		}

		/// <summary>
		/// Each message shows its text, with its send date below it in local time.
		/// </summary>
		internal const string ItemTemplate = "<container direction=\"vertical\" margin=\"8\">   <label field=\"message\" height=\"wrap_content\" width=\"fill_parent\" margin=\"2\" />   <label value=\"AM:FormatDateTimeLocal([{data:SendDate}])\" height=\"wrap_content\" width=\"fill_parent\" margin=\"2\" /></container>";

		/// <summary>
		/// The messages are shown with the row template.
		/// </summary>
		public override void LoadView()
		{
			// The template is set first, so it is in place when base.LoadView runs.
			Template = ItemTemplate;
			base.LoadView();
		}
	}
}
