using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Foundation;
using UIKit;

using Pelvedor.Enums;
using Pelvedor.ApplicationItemConfigurationSettings;
using Pelvedor.DataModel;
using System.Reflection;
using Pelvedor.PelveDorContent;
using System.Threading.Tasks;

namespace Pelvedor.Widgets
{
	[WidgetAttribute("Chat")]
	[Preserve(AllMembers = true)]
	[PelvedorIDAttribute("BDABAF66-DBB4-44AF-A2DA-6C9E6A953D69")]
	internal partial class CHATController : TemplateBaseList<CMSListContent>
	{
		/// <summary>
		/// The cache id the chat's state (whether chat is enabled) is kept under.
		/// </summary>
		internal const string CreateCacheID = "CHATController";

		/// <summary>
		/// Shows the chat's general screen: the list of conversations.
		/// </summary>
		internal void NavigateToGeneral()
		{
			if (NavigationController != null && NavigationController.ViewControllers.Contains(this))
				NavigationController.PopToViewController(this, true);
		}

		/// <summary>
		/// Each row shows a placeholder avatar with the profile image drawn over it, then the full
		/// name and the time since the last message.
		/// </summary>
		internal const string ItemTemplate = "<container direction=\"vertical\" margin=\"3\">  <container direction=\"horizontal\" height=\"wrap_content\" width=\"fill_parent\" margin=\"5,20,5,0\">    <container direcion=\"vertical\" height=\"40\" width=\"40\" gravity=\"top\" margin=\"0,5,0,5\" >      <frameLayout>        <image value=\"119a89a8-ab88-4d9c-bbe3-e5bd54880883\" width=\"40\" height=\"40\" contentAlignment=\"scaleAspectFit\" gravity=\"top\" />        <image field=\"ProfileImage\" width=\"40\" height=\"40\" contentAlignment=\"scaleAspectFit\" />      </frameLayout>    </container>    <container direction=\"vertical\" margin=\"0,0,0,5\">      <label field=\"FullName\" fontSize=\"16\" bold=\"1\" TextColor=\"body\" contentAlignment=\"left\" gravity=\"top\" maxlines=\"2\" padding=\"0\"/>      <container direction=\"horizontal\">          <label value=\"Last message:\" fontSize=\"12\" bold=\"0\" TextColor=\"support\" width=\"wrap_content\" contentAlignment=\"left\" gravity=\"top\" maxlines=\"1\" margin=\"0\"/>          <label field=\"LastMessage\" type=\"utcdate\" format=\"since\" fontSize=\"12\" bold=\"0\" TextColor=\"support\" contentAlignment=\"left\" gravity=\"top\" maxlines=\"1\" padding=\"0\"/>      </container>    </container>  </container></container>";

		#region Application item bindings
		private ApplicationItem selectUserApplicationItem;
		#endregion

		#region Constructors
		public CHATController() : base()
		{
		}

		protected CHATController(IntPtr ptr) : base(ptr)
		{
		}	
		#endregion

		#region Application is loaded initially
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Set widget-specific items
			ApplicationFeedId = "chats";
						
			// Register for user creation
			ApplicationMain.Instance.MainUserInterface.WidgetCompletedExternalAction += HandleWidgetCompletedExternalAction;

			// The user picker the compose button opens: the item of the available users' widget
			selectUserApplicationItem = ApplicationItem.GetWidgetsByName(Chat.AvailableUsersController.WidgetName).Select(w => w.ApplicationItem).FirstOrDefault();

			// Setup compose button
			var btnComposeMessage = ApplicationMain.Instance.MainUserInterface.GetComposeButton(HandleComposeButtonClicked);

			if (btnComposeMessage != null)
				NavigationItem.RightBarButtonItem = btnComposeMessage;
		}
	
		protected override void ViewDidStart ()
		{
			base.ViewDidStart ();

			SetupSortExpression ();
		}

		/// <summary>
		/// Offers a picker of users other than the current one who have no conversation yet.
		/// Picking a user opens an existing conversation or creates a new one.
		/// </summary>
		private async void HandleComposeButtonClicked()
		{
			// Show user selection, with type filter set to 
			IList<CMSListContent> users = await Engine.GetCMSContentAsync("ApplicationUsers", "Path=ApplicationUser", default(System.Threading.CancellationToken), 60);

			var filteredUsers = new List<CMSListContent>();

			foreach (var user in users)
			{
				// OwnerUser is dropped from each user's properties before the list goes to the
				// picker.
				user.Properties.Remove("OwnerUser");

				// Each user must carry a UserName property, since it is read without a check.
				if (ApplicationUser.CurrentApplicationUser.UserName != user.Properties["UserName"].Cast<string>())
				{
					var conversationController = HasConversationWithUser(user);
					
					// Do not allow users to create a conversation with users that already exist
					if (string.IsNullOrEmpty(conversationController))
						filteredUsers.Add(user);
				}
			}

			object controllerInstance = ApplicationMain.Instance.MainUserInterface.InstantiateStandardController(this, selectUserApplicationItem);

			if (controllerInstance != null)
			{
				// Pass back a list of usernames
				bool suppressHandleResult = false;

				((dynamic)controllerInstance).OpenWithData(filteredUsers, ref suppressHandleResult);

				EventHandler<WidgetSelectedEventArgs> handler = null;

				handler = (object widget, WidgetSelectedEventArgs selectedEventArgs) =>
				{
					var selectedUser = selectedEventArgs.SelectedItem as CMSListContent;

					((dynamic)controllerInstance).HandleCompletedExternalAction = null;

					if (selectedUser != null)
					{
						var targetUserIdentifier = HasConversationWithUser(selectedUser);

						if (string.IsNullOrWhiteSpace(targetUserIdentifier))
						{
							// Create a new chat with this user

							// Synthesize a new item with prefilled user reference
							var chatConversationApplicationItem = CreateConversationApplicationItemForUser(selectedUser);

							if (chatConversationApplicationItem != null)
							{
								// The chat overview is pushed first and the new conversation
								// second, so going back lands on the overview.
								var chatConversationApplicationItems = new[] 
								{
									this.ApplicationItem,
									chatConversationApplicationItem
								};

								// Create a dynamic context, with dynamic values that can be retrieved using the AM: identifier.
								var values = new Dictionary<string, string>();

								// The identifier is upper-cased before it is passed as
								// "targetuser" to the new conversation.
								values.Add("targetuser", selectedUser.Identifier.ToString().ToUpper());
								values.Add("targetusername", selectedUser.Properties["UserName"].Cast<string>());

								// Do navigation here
								WidgetNavigationHelper.NavigateTo(ApplicationMain.Instance.MainUserInterface, chatConversationApplicationItems, values);
							}
						}
						else
						{
							var clApplicationItem = Engine.ApplicationItemById(targetUserIdentifier);

							WidgetNavigationHelper.NavigateTo(ApplicationMain.Instance.MainUserInterface, new[] { clApplicationItem }, null);
						}
					}
				};

				// Register handler
				((dynamic)controllerInstance).HandleCompletedExternalAction = handler;

				// Throw it on the main screen
				ApplicationMain.Instance.MainUserInterface.OverlayController(controllerInstance, NavigationController);
			}
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
		}

		#endregion

		#region Item handlers
		/// <summary>
		/// Opens a conversation with the selected user. It clones this item, renames it to the
		/// user's name, and sets its configuration to that user's identifier.
		/// </summary>
		internal override void DidSelectRow(CMSListContent item, NSIndexPath indexPath)
		{
			var targetUserIdentifier = item.Properties["Identifier"].Cast<string>();
			var targetUserName = item.Properties["UserName"].Cast<string>();

			var applicationItemParameters = new Dictionary<string, string>();

			applicationItemParameters.Add("identifier", targetUserIdentifier);

			// The clone gets its application and project identifiers copied over explicitly from
			// this item.
			var applicationItem = (ApplicationItem)ApplicationItem.Clone();
			
			applicationItem.ApplicationIdentifier = ApplicationItem.ApplicationIdentifier;
			applicationItem.ProjectIdentifier = ApplicationItem.ProjectIdentifier;

			applicationItem.Descriptor = targetUserName;
			applicationItem.ConfigurationAsString = applicationItemParameters.ToJSONString();

			var applicationItems = new List<ApplicationItem> ();
					
			// Navigate top application item, then conversation
			applicationItems.Add (ApplicationItem);
			applicationItems.Add (applicationItem);

			WidgetNavigationHelper.NavigateTo (ApplicationMain.Instance.MainUserInterface, applicationItems);
		}
		#endregion

		#region Data handling
		/// <summary>
		/// Left empty on purpose, so that background refreshes do not flash a loading screen.
		/// </summary>
		protected override void ShowBusyView ()
		{
			// avoid the flicker of the loading screen
		}
		#endregion

		#region Event Handlers
		private void StartConversation(CMSListContent item)
		{
			// 1. get the right application item
			string targetUserIdentifier = item.Properties["Identifier"].Cast<string>();
			
			var applicationItem = Engine.GetApplicationItems (ApplicationItemFilter.ProjectIdentifier | ApplicationItemFilter.ApplicationId | ApplicationItemFilter.WidgetType,
			                                                  new {projectId = ApplicationItem.ProjectIdentifier, applicationId = ApplicationItem.ApplicationIdentifier, widgetType = WidgetType.InternalChatConversation}).FirstOrDefault();

			var applicationItems = new ApplicationItem[] { ApplicationItem, applicationItem };
					
			// Do navigation here
			ApplicationMain.Instance.MainUserInterface.NavigateTo (applicationItems);
		}

		private void SetupSortExpression ()
		{
		}

		protected override void HandleResult (IList<CMSListContent> result)
		{
			base.HandleResult (result);
		}
		#endregion

		#region Core methods
		[Obfuscation(Exclude = true)]
		internal static void PreInitializeWidget(ApplicationItem item)
		{
			// Only when a default primary key is configured, the item gets an empty custom-metrics
			// dictionary under ANIConstants.CustomMetrics.
			var config = item.Configuration;

			var defaultPrimaryKey = config.GetDefault(ANIConstants.DefaultPrimaryKey, string.Empty);

			if (!string.IsNullOrWhiteSpace(defaultPrimaryKey))
			{
				var customMetricsRaw = new Dictionary<string, object>();
				var customMetrics = new Dictionary<string, object>();

				customMetricsRaw.Add(ANIConstants.CustomMetrics, customMetrics);

				item.AdditionalMetrics = customMetricsRaw;
			}
		}

		/* sets LastMessage in ChatApplicationItems */
		private static void ProcessConversations (ApplicationItem chatApplicationItem, ref IList<CMSListContent> chats)
		{
			// Workaround for CMS bug not filtering on application item
			var messageDataExpression = new DataExpression
			{
				ExpressionName = DataExpressionNames.RequestExpression,
				TargetEntityName = chatApplicationItem.ContentDefinitions.First ().Reference,
				ExpressionType = ExpressionTypeOption.Default
			};

			// Prevent un-limited result sets on conversations container
			if (chatApplicationItem.Configuration.ContainsKey ("take"))
				messageDataExpression.ExpressionString = string.Format("Take={0}", chatApplicationItem.Configuration ["take"].Cast<string> ());

			// Filter slots 0 to 3 must be set after the expression is added, because the request
			// below reads them.
			ContentProvider.Expressions.Add (messageDataExpression);

			// Filter value store and parameter ids are fixed and must be 0, 1, 2, 3 strictly respectively
			// for project id, app id, app item id, user id in case of a normal child controller
			ContentProvider.SetFilterValue("filter0", chatApplicationItem.ProjectIdentifier);
			ContentProvider.SetFilterValue("filter1", chatApplicationItem.ApplicationIdentifier);
			ContentProvider.SetFilterValue("filter2", chatApplicationItem.Identifier);
			ContentProvider.SetFilterValue("filter3", ApplicationUser.CurrentApplicationUser.Identifier);
		
			// ForceRefresh bypasses cached content so that last-message dates are current.
			var chatContents = ContentProvider.Request (new Request() { ExpressionName = DataExpressionNames.RequestExpression, ForceRefresh = true });
		
			var dateLastMessages = new Dictionary<string, DateTime>();

			// Messages matching this pattern are keyed by their own identifier. All other messages
			// are keyed by their content structure, so one date is stored per structure.
			const string Pattern = "^(.+-)W(.+-)C(.+?)-P(.+?)A(.+?)U(.+?)-R(.+?)?user:([^\\s]*)";

			// Parse dates from title w/ regex
			foreach (var chatContent in chatContents)
			{
				// Enrich
				var result = chatContent.Properties ["message"].Cast<string> ();

				// Match with regex (also valid for legacy non-topic systematic patterns)
				var isMatchWithSameTopicPattern = Regex.IsMatch (result, Pattern);

				var chatContentIdentifier = isMatchWithSameTopicPattern ? chatContent.Identifier.ToString() : chatContent.ContentStructure.Identifier.ToString();

				// Only the first message seen per key sets its date, so the order of chatContents
				// decides which date is kept.
				if (!dateLastMessages.ContainsKey(chatContentIdentifier))
				{
					var dashes = Regex.Match (result, "(.+)" + Constants.UTF8Dashes);

					// The text before the dash separator is parsed as the date. When there is no
					// separator, the whole message is parsed.
					var max = dashes.Groups.Count.Equals (2) ? dashes.Groups [1].Value : result;

					DateTime target;

					// A failed parse leaves target at DateTime.MinValue, and that value is still
					// stored.
					DateTime.TryParse(max, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out target);

					dateLastMessages.Add(chatContentIdentifier, target);
				}
			}

			var conversations = chats.Where(p => !p.ContentStructure.Name.Equals(ApplicationUser.ItemTypeName)).ToList();

			// Dates are copied onto conversations on a background task, which completes before
			// the list is sorted and published.
			Task.Run(() =>
			         {
			         	foreach (var conversation in conversations)
			         	{
			         		var chatContentIdentifier = conversation.Identifier.ToString();

			         		if (dateLastMessages.ContainsKey(chatContentIdentifier))
			         		{
			         			var lastMessage = dateLastMessages[chatContentIdentifier];
			         		
			         			if (conversation.Properties.ContainsKey("LastMessage"))
			         			{
			         				conversation.Properties.Remove ("LastMessage");
			         				conversation.Properties.Add ("LastMessage", lastMessage);
			         				conversation.Properties.Sort ();
			         			}
			         			else
			         			{
			         				conversation.Properties.Add ("LastMessage", lastMessage);
			         				conversation.Properties.Sort ();
			         			}
			         		}
			         	}
			         }).ContinueWith(p =>
			                         {
			                         	var p1 = p;
			                         	
			                         	// Errors from the background task are reported on the main
			                         	// thread, because alerts need UIKit.
			                         	UIApplication.SharedApplication.BeginInvokeOnMainThread(() =>
			                         	                                              {
			                         	if (p1.Status == TaskStatus.Faulted)
			                         	{
			                         		Debug.Error("{0}", p1.Exception);
			                         		AlertHelper.Error("common_standardUnknownError", p1.Exception.Message);
			                         	}
			                         });
			                         }).Wait();

			// Sorts by LastMessage descending, so the newest conversation comes first. Chats
			// without a LastMessage property come last.
			chats = chats.OrderByDescending(p => p.Properties["LastMessage"].Cast<DateTime>()).ToList();

			Splash.CurrentSplash.ConversationItems = chats.ToList();
		}
		#endregion

		/// <summary>
		/// A widget finished an action for the chat (e.g. a user was made): the conversations are
		/// loaded again.
		/// </summary>
		private void HandleWidgetCompletedExternalAction(object sender, WidgetSelectedEventArgs e)
		{
			RefreshData();
		}

		/// <summary>
		/// The id of the application's item for a conversation with the user (an item whose
		/// configuration names the user's Identifier); null when there is none.
		/// </summary>
		private string HasConversationWithUser(CMSListContent user)
		{
			var userIdentifier = user.Properties["Identifier"].Cast<string>();

			if (string.IsNullOrEmpty(userIdentifier))
				return null;

			var conversation = Engine.GetApplicationItems(ApplicationItemFilter.None, null).FirstOrDefault(item => string.Equals(item.Configuration.GetDefault<string>("identifier", null), userIdentifier, StringComparison.OrdinalIgnoreCase));

			return conversation != null ? conversation.Id.ToString() : null;
		}

		/// <summary>
		/// A new item for a conversation with the user: a copy of this item named after the user,
		/// whose configuration names the user's Identifier; null when the user has none.
		/// </summary>
		private ApplicationItem CreateConversationApplicationItemForUser(CMSListContent user)
		{
			var userIdentifier = user.Properties["Identifier"].Cast<string>();

			if (string.IsNullOrEmpty(userIdentifier))
				return null;

			var applicationItem = (ApplicationItem)ApplicationItem.Clone();

			applicationItem.Descriptor = user.Properties["UserName"].Cast<string>();
			applicationItem.ConfigurationAsString = new Dictionary<string, string> { { "identifier", userIdentifier } }.ToJSONString();

			return applicationItem;
		}

		/// <summary>
		/// The conversations are listed with the row template, and loaded from the list's data
		/// source when its view is made.
		/// </summary>
		public override void LoadView()
		{
			Template = ItemTemplate;
			base.LoadView();

			if (downloader != null)
			{
				downloader.CallbackHandler = HandleResult;
				RefreshData();
			}
		}
	}	
}
