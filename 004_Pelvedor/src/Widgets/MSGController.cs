/*
 * Lists messages with their send date for a logged-in user. A guest gets an informative message
 * box and no compose button. LoadView sets the row template and runs the data task, whose
 * completion turns the connector's result into the list's rows. The compose button and EditMessage
 * open the controller of the compose item with either new private content or the chosen message,
 * and HandleDeleteAction removes a message locally and then pushes the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;

using Pelvedor.DataModel;

namespace Pelvedor.Widgets
{
	[Preserve(AllMembers = true)]
	[WidgetAttribute("Messages")]
	internal class MSGController : TemplateBaseList<CMSListContent>
	{
		/// <summary>
		/// Each row shows the message text in bold, with its send date below it in local time.
		/// </summary>
		const string ItemTemplate = "<container direction=\"vertical\" margin=\"8\">   <label field=\"message\" height=\"wrap_content\" width=\"fill_parent\" bold=\"true\" margin=\"2\" />   <label value=\"AM:FormatDateTimeLocal([{data:SendDate}])\" height=\"wrap_content\" width=\"fill_parent\" margin=\"2\" /></container>";
		
		private UIBarButtonItem btnComposeMessage;

		#region Application item bindings
		/// <summary>
		/// Only read in this class: while it is null, ViewDidAppear records no read statistic.
		/// </summary>
		private ApplicationUser applicationUserInstance;
		/// <summary>
		/// Only read in this class: while it is null, compose and edit show an error instead of
		/// opening a controller.
		/// </summary>
		private ApplicationItem composeApplicationItem;
		#endregion

		public MSGController () : base ()
		{
		}

		public MSGController (IntPtr ptr) : base (ptr)
		{
		}

		public override bool CanBeMaster
		{
			get
			{
				return false;
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Be sure the application user is logged in
			if (!ApplicationUser.CurrentApplicationUser.IsLoggedIn) 
			{
				// Provide guests with informative messaging
				ShowMessageBox (WidgetLinkingText.common_messageTitle, WidgetLinkingText.common_guestMessage);
				// Returning here leaves guests without the compose button.
				return;
			}

			// Setup compose button
			btnComposeMessage = ApplicationMain.Instance.MainUserInterface.GetComposeButton (HandleComposeButtonClicked);
			
			if (btnComposeMessage != null)
				NavigationItem.RightBarButtonItem = btnComposeMessage;
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			// Add mark that I read this message.
			if (applicationUserInstance != null)
			{
				// Records a "read" statistic for this user and this item's application each time
				// the screen appears.
				var stat = new CMSDataStatistic ();
				stat.ApplicationUserIdentifier = applicationUserInstance.Identifier;
				stat.ApplicationUserName = applicationUserInstance.UserName;
				stat.ApplicationItemDescription = ApplicationItem.Descriptor;
				stat.ApplicationIdentifier = ApplicationItem.Application.Identifier;
				stat.DataField = "read";
				CMSDataStatistic.Add(stat);
			}
		}

		/// <summary>
		/// The messages are loaded when the list's view has loaded: its data task is initialized
		/// (the messages are fetched when there are none yet) and then completed (they are bound).
		/// </summary>
		public override void LoadView ()
		{
			Template = ItemTemplate;
			base.LoadView ();
			// Initialization runs before completion, and completion binds the rows.
			DataTaskInitialized ();
			DataTaskCompleted ();
		}

		/// <summary>
		/// The connector's messages become the list's rows.
		/// </summary>
		internal override void HandleDataTaskCompleted ()
		{
			var messages = ActiveDataConnector?.DataSource?.Result as ICollection<CMSListContent>;
			// When the connector, its data source or its result is missing, or the result is not a
			// collection of CMSListContent, the rows stay as they were; the base handler runs
			// either way.
			if (messages != null)
				SetDataSource (messages);
			base.HandleDataTaskCompleted ();
		}

		#region Item handlers
		private void HandleDeleteAction (CMSListContent itemToRemove, NSIndexPath indexPath, TableViewSource<CMSListContent> tableViewSource)
		{
			// Is delete action availible?
			if (ApplicationItem.ApplicationItemPermission != null && !ApplicationItem.ApplicationItemPermission.AllowDelete
				&& !ApplicationItem.Application.Debug)
			{
				AlertHelper.Error("common_notAllowedToPerformActionOnWidget");
				return;
			}

			busyView.Start("common_removingResult",
				() =>
				{
					Debug.Message("Temporarily removing CMSEntity: {0}", itemToRemove.Identifier);

					// Temporarily remove the item from the DataManager (work in memory)
					if (DataManager.Remove(itemToRemove) == ResultCode.Succeeded)
					{
						// Successfully removed the item from the DataManager, now refresh the view
						RefreshData();

						// The row is already gone from memory and the view has been refreshed when
						// this update runs, so a failed update shows a message but does not bring
						// the row back.
						if (DataManager.Update() != ResultCode.Succeeded)
						{
							string msg = NSBundle.MainBundle.LocalizedString("common_unableToDeleteIdentifier", "Unable to delete message.");
							ShowMessageBox(WidgetLinkingText.common_messageTitle, msg);
						}

						// The cache and the last request time are reset, so the next request loads
						// fresh data instead of cached rows.
						DataManager.ClearCache();
						DataManager.ResetLastRequestTime();

						Debug.Message("Reloaded data from DataManager");
					}
					else
					{
						string msg = NSBundle.MainBundle.LocalizedString("common_unableToDeleteIdentifier", "Unable to delete message.");

						Debug.Warning("Unable to remove CMSEntity: {0}", itemToRemove.Identifier);
						ShowMessageBox(WidgetLinkingText.common_messageTitle, msg);
					}
				}, false);
		}
		#endregion

		protected virtual ApplicationUser CurrentUser
		{
			get { return ApplicationUser.CurrentApplicationUser; }
		}

		protected virtual void SetupDataExpressions ()
		{
			// Asks for at most 50 CMSListContent records.
			DataExpression dataExpression = new DataExpression ()
			{
				ExpressionName = "Messages",
				TargetEntityName = "CMSListContent",
				// All records, no details, top 50
				ExpressionString = "Path=CMSListContent && Take=50",
			};

			ContentProvider.Expressions.Add (dataExpression);
		}

		#region Event Handlers
		protected void HandleComposeButtonClicked (object sender, EventArgs e)
		{
			ShowComposeMessageController ();
		}
		#endregion

		#region Core Methods
		protected virtual void EditMessage (CMSListContent message)
		{
			// A null message and a missing compose item give the same error.
			if (message != null)
			{
				if (composeApplicationItem == null)
					AlertHelper.Error("common_notAbleToLoadThisRecord");
				else
				{
					var viewController = ApplicationMain.Instance.MainUserInterface.InstantiateController (composeApplicationItem);

					if (viewController != null) 
					{
						bool suppressCompletionHandleResult = false;

						((ITemplateBase)viewController).OpenWithData (new [] { message }, ref suppressCompletionHandleResult);
						
						// Throw it on the main screen
						this.NavigationController.PushViewController (viewController, true);
					}
				}
			}
			else
				AlertHelper.Error("common_notAbleToLoadThisRecord");
		}

		protected virtual void ShowComposeMessageController()
		{
			if (composeApplicationItem == null)
			{
				AlertHelper.Error("common_notAbleToLoadThisRecord");
			}
			else
			{
				// Create new object
				ApplicationItemContent executionContext = new ApplicationItemContent(composeApplicationItem, ContentProvider.ContentStructures[composeApplicationItem.ContentDefinitions[0].Reference].Fields[composeApplicationItem.ContentDefinitions[0].Reference]);
				ApplicationContent content = new ApplicationContent(composeApplicationItem.ContentDefinitions[0].Reference, executionContext);
				// A message composed from here always starts as private.
				content.SetPropertyValue("IsPrivate", "True");

				dynamic composeController = ApplicationMain.Instance.MainUserInterface.InstantiateController(composeApplicationItem, this.NavigationItem.Title);

				if (composeController != null)
				{
					bool suppressCompletionHandleResult = false;

					composeController.OpenWithContent(content.ToReadOnlyContent(), ref suppressCompletionHandleResult);

					// Shown modally as a form sheet rather than pushed, unlike EditMessage.
					composeController.ModalPresentationStyle = UIModalPresentationStyle.FormSheet;
					this.PresentViewController(composeController, true, null);
				}
			}
		}
		#endregion
	}	
}
