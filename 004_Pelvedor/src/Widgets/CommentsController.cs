/*
 * Lists the comments of the widget's CommentProvider child and adds a bar under the list for
 * writing a new comment. On view load, Setup starts the list fetch, builds the comment bar and
 * installs the delete hooks. Posting and deleting each build a new AMWebservice from an input set
 * named in the settings, send the user's passkey and person id, and refresh the list on success.
 * Every request and response passes through ConfigureParametersForWebService, which adds the
 * callSecurityToken header. Posting and deleting both stop and report a failed login when the
 * person id or passkey setting is blank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.DataModel.InputFormatters;
using Pelvedor.Notifications.iOS;
using Pelvedor.Services;
using Pelvedor.Services.iOS;
using CoreGraphics;
using Foundation;
using UIKit;
using Pelvedor.Services.IOS;

namespace Pelvedor.Widgets
{
	[Widget("Comments")]
	[Widget("CommentProvider")]
	internal class CommentsController : DLController
	{
		#region Overrides of Controller

		public CommentsController()
		{
		}

		#endregion

		#region Private Methods

		#region Private delegates

		/// <summary>
		/// postWebService and deleteWebService are replaced on each send or delete. getWebService
		/// is created once and reused.
		/// </summary>
		private AMWebservice postWebService, getWebService, deleteWebService;

		private void ShowMessage(string message)
		{
			if (message == null)
				return;

			DWAlertView alert = new DWAlertView(
				Strings.WidgetCommentsPostedTitle, message, this,
				Strings.UINoThanks, Strings.UIYes);
			alert.Clicked += (object sender, UIButtonEventArgs e) =>
			{
				switch (e.ButtonIndex)
				{
				case 0:
					PostNotificationTrigger((ulong)NotificationTrigger.NoThanks);
					break;
				case 1:
					PostNotificationTrigger((ulong)NotificationTrigger.MaybeJaYes);
					break;
				default:
					return;
				}
				// post done, clear the textfield
				commentField.Text = "";
			};
			alert.Show();
		}

		#endregion

		public override ApplicationItem ApplicationItem
		{
			set
			{
				// When an item is already set and the new value differs from the current item's
				// provider, WebService is cleared before the new item is stored. The first
				// assignment keeps it.
				if (ApplicationItem != null && CommentProvider != value) {
					WebService = null;
				}
				base.ApplicationItem = value;
			}
		}

		private ApplicationItem CommentProvider
		{
			get
			{
				// Searched again on every access. When no child is a CommentProvider, this logs a
				// warning and returns null, which DeleteItem and the delete check treat as not
				// deletable.
				var provider = ApplicationItem.Children.FirstOrDefault(i => i is CommentProvider) as CommentProvider;
				if (provider == null)
				{
					Log.Warning("This widget with id: " + ApplicationItem.Id + " does not have a CommentProvider as a child");
				}
				return provider;
			}
		}

		protected void DeleteItem(CMSListContent content)
		{
			if (CommentProvider != null && CommentProvider.CanDelete)
			{
				//error if passekey/personid is empty
				if (string.IsNullOrWhiteSpace(EnvironmentController.GetSetting(SettingsNames.UserPersonId))
					|| string.IsNullOrWhiteSpace(EnvironmentController.GetSetting(SettingsNames.UserPasskey)))
				{
					Log.Warning("CommentController>DeleteItem()\r\nUserPersonId or UserPasskey is empty");
					Assertions
						.AssertionFailedLogin();
					return;
				}

				// A null row is ignored.
				if (content != null)
				{
					Dictionary<string, object> parameterValues = new Dictionary<string, object>
					{
						{ "UserPassKey", EnvironmentController.GetSetting(SettingsNames.UserPasskey) },
						{ "UserPersonId", EnvironmentController.GetSetting(SettingsNames.UserPersonId) },
						{ "MessageId", content["Id"] }
					};

					deleteWebService = new AMWebservice(EnvironmentController.GetSetting(SettingsNames.GetCommentsInputSet));
					ConfigureParametersForWebService(deleteWebService);
					// On success the list is reloaded so the removed comment disappears.
					deleteWebService.Success += OnDeleteSucces;
					deleteWebService.OnFailure += OnDeleteFailed;
					deleteWebService.ExecuteAsync(parameterValues);
				}
			}
		}

		private void OnDeleteFailed(object sender, AMWebserviceOnFailedEventArgs e)
		{
			Assertions.AssertionFailedWebservice(e.Exception);
			EnableUserInput();
		}

		private void OnDeleteSucces(object sender, AMWebserviceOnSuccessEventArgs e)
		{
			EnableUserInput();
			RefreshData();
		}

		protected override void Setup()
		{
			// The fetch starts first. The comment bar then shrinks CurrentView, and the delete
			// hooks need ListView to exist.
			SetupGetWebService();
			SetupPostWebService();
			SetupDeleteWebService();
		}

		#endregion

		#region Private fields

		private DWButton sendButton;
		private DWTextField commentField;
		private string CommentUrl
		{
			get
			{
				return this.CommentProvider.CMSRestUrl + "/" + this.ApplicationItem.Id + "/items";
			}
		}

		#endregion

		#region Private Event Handlers

		private void SendButtonClick(object sender, EventArgs e)
		{
			commentField.ResignFirstResponder();

			//error if passekey/personid is empty
			if (string.IsNullOrWhiteSpace(EnvironmentController.GetSetting(SettingsNames.UserPersonId)) ||
				string.IsNullOrWhiteSpace(EnvironmentController.GetSetting(SettingsNames.UserPasskey)))
			{
				Log.Warning("CommentsController>SendButtonClick()\r\nUserPersonId or UserPasskey is empty");
				Assertions
					.AssertionFailedLogin();
				return;
			}

			// A blank comment shows a required-field alert and nothing is sent.
			if (string.IsNullOrWhiteSpace(commentField.Text))
			{
				//comment is empty, no need to post to the server
				DWAlertView alert = new DWAlertView(Strings.UIForm, Strings.UIFormValidationRequired, this);
				alert.Show();
				return;
			}

			Dictionary<string, object> parameterValues = new Dictionary<string, object>
			{
				{ "UserPassKey", EnvironmentController.GetSetting (SettingsNames.UserPasskey) },
				{ "UserPersonId", EnvironmentController.GetSetting (SettingsNames.UserPersonId) },
				{ "MessageId", "" },
				{ "Message", commentField.Text },
				{ "Extern", false.ToString () },
			};

			// Input stays disabled until OnPostSucces or OnPostFailed re-enables it.
			DisableUserInput();

			postWebService = new AMWebservice(EnvironmentController.GetSetting(SettingsNames.SetCommentInputSet));
			ConfigureParametersForWebService(postWebService);
			postWebService.Success += OnPostSucces;
			postWebService.OnFailure += OnPostFailed;
			postWebService.ExecuteAsync(parameterValues);
		}

		private void OnPostFailed(object sender, AMWebserviceOnFailedEventArgs e)
		{
			Assertions.AssertionFailedWebservice(e.Exception);
			EnableUserInput();
		}

		private void OnPostSucces(object sender, AMWebserviceOnSuccessEventArgs e)
		{
			this.EnableUserInput();
			// Reloads the list so the posted comment appears.
			RefreshData();
		}

		private void ConfigureParametersForWebService(AMWebservice webService)
		{
			// Each request gets the security token header and basic authentication built from the
			// call's parameter values.
			webService.GetRequest = (input, parameterValues) =>
			{
				new AddOrChangeHttpHeader("callSecurityToken", SecurityToken.Token)
					.HandleInbound(input);
				webService.SetUsernamePasswordBasicAuthenticationHeaders(input, parameterValues);
			};
			webService.GetResponse = (output, parameterValues) =>
			{
				// The same header handler is run on the response.
				new AddOrChangeHttpHeader("callSecurityToken", SecurityToken.Token)
					.HandleInbound(output);
			};
		}

		protected virtual void SetupGetWebService()
		{
			Dictionary<string, object> parameterValues = new Dictionary<string, object>
			{
				{ "UserPassKey", EnvironmentController.GetSetting(SettingsNames.UserPasskey) },
				{ "UserPersonId", EnvironmentController.GetSetting(SettingsNames.UserPersonId) },
			};
			if (getWebService == null)
			{
				// Created only on the first call; later calls reuse the same instance.
				getWebService = new AMWebservice(EnvironmentController.GetSetting(SettingsNames.GetCommentsInputSet));
			}
			ConfigureParametersForWebService(getWebService);
			getWebService.OnFailure += (sender, e) => Assertions.AssertionFailedWebservice(e.Exception);
			// Set as WebService before ExecuteWebService so the list loads through this service
			// with the user's credentials.
			WebService = getWebService;
			ExecuteWebService(parameterValues);
		}

		protected virtual void SetupPostWebService()
		{
			// The field to write a comment in and its send button lie in a bar under the list.
			var bounds = View.Bounds;
			if (CurrentView != null)
			{
				// The list gives up 44 points at the bottom for the comment bar.
				CurrentView.Frame = new CGRect(0, 0, bounds.Width, bounds.Height - 44);
			}
			// With width W and height H, the field spans x 8 to W-88 and y H-40 to H-4. The button
			// spans x W-80 to W-8, which leaves an 8-point gap and margin.
			commentField = new DWTextField(new CGRect(8, bounds.Height - 40, bounds.Width - 96, 36));
			commentField.Placeholder = Strings.UIForm;
			// The field stretches with the width and the button keeps its right margin, so the bar
			// stays pinned to the bottom.
			commentField.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin;
			View.AddSubview(commentField);
			sendButton = new DWButton(new CGRect(bounds.Width - 80, bounds.Height - 40, 72, 36));
			sendButton.SetTitle(LocalizedStrings.Instance.GetString("FormSubmit"), UIControlState.Normal);
			sendButton.AutoresizingMask = UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleTopMargin;
			sendButton.TouchUpInside += SendButtonClick;
			View.AddSubview(sendButton);
		}

		protected virtual void SetupDeleteWebService()
		{
			// A comment can be deleted from the list only where the provider allows it.
			deleteItemDelegate = DeleteItem;
			// Checked for each row but gives the same answer for every row: the provider must
			// exist and allow deleting.
			canDeleteItemDelegate = content => CommentProvider != null && CommentProvider.CanDelete;
			// Without a ListView the delegates are only kept in the fields.
			if (ListView != null)
			{
				ListView.DeleteItemDelegate = deleteItemDelegate;
				ListView.CanDeleteItemDelegate = canDeleteItemDelegate;
			}
		}

		#endregion

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// Setup runs after the base load, so View, CurrentView and ListView are already set
			// up.
			Setup();
		}

		/// <summary>
		/// Tells the app's notifications the user's answer.
		/// </summary>
		void PostNotificationTrigger(ulong trigger)
		{
			NSNotificationCenter.DefaultCenter.PostNotificationName(typeof(NotificationTrigger).Name, NSNumber.FromInt64((long)trigger));
		}
	}
}
