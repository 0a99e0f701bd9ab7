using System;
using System.Collections.Generic;
using UIKit;
using Pelvedor.Widgets.DataList;
using Foundation;
using Pelvedor.Widgets.Profile;
using Pelvedor.Services;
using Pelvedor.DataModel;
using CoreGraphics;
using System.Linq;
using Pelvedor.Widgets.Chat;

namespace Pelvedor.Widgets.Attendees
{
	[Widget("AttendeesList")]
	[Preserve(AllMembers = true)]
	class ATController : DLController
	{
		/// <summary>
		/// These key strings are shared with ATTabController, which writes them; renaming one side
		/// silently turns the feature off.
		/// </summary>
		internal const string IsFavoritesEnabledProperty = "IsFavoritesEnabled";
		internal const string IsSearchEnabledProperty = "IsSearchEnabled";

		AMWebservice _getAttendeesWebService;
		AMWebservice _markAsAttendeeWebService;
		string _emptyText;

		public ATController(IntPtr ptr) : base(ptr)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Lets the list download on first show when online and nothing is cached yet.
			this.DownloadWhenApplicationIsOnlineAndNoCacheExists = true;

			// Setup webservice
			this.SetupWebServices();

			// Custom setup to display attendees
			this.SetupAttendeesController();
		}

		protected override void ViewDidStart()
		{
			base.ViewDidStart();

			EnsureRegistration();
		}

		/// <summary>
		/// Blocks the calling thread until the data source state reports IsReady, so avoid reading
		/// it on the main thread before load.
		/// </summary>
		internal string AttendeesBaseUrl
		{
			get
			{
				return this.GetProperty<IDataSourceApplicationItemDataState>()
									.WaitFor(s => s.IsReady)
									.DataSource
									.ContentWebserviceServerUrl;
			}
		}

		internal bool IsAttendeesSearchEnabled
		{
			get
			{
				// A missing property counts as disabled.
				return this.GetProperty<bool?>(IsSearchEnabledProperty) ?? false;
			}
		}

		internal bool IsAttendeesFavoritesEnabled
		{
			get
			{
				return this.GetProperty<bool?>(IsFavoritesEnabledProperty) ?? false;
			}
		}

		internal string EmptyText
		{
			get
			{
				return this._emptyText;
			}
		}

		public ATController()
		{
		}

		protected override void SetupFavoriteButtonInternal(UIViewController context)
		{
			// Turning favorites on filters to favorited rows and swaps in a highlighted button
			// whose tap clears the filter and restores the plain button.
			Action clickedAction = () => {
				this.Filter(AMFilterMode.SetFilter, new Dictionary<string, object>
				{
					{ "IsFavorited", true }
				});

				context.NavigationController.TopViewController.NavigationItem.RightBarButtonItem = new UIBarButtonItem(AMBase.StaticResources.GetBarButtonFavoriteHighlighted("Favorites_NewSelected", true), UIBarButtonItemStyle.Done, (a, b) => {

					this.Filter(AMFilterMode.ClearAll);

					context.NavigationController.TopViewController.NavigationItem.RightBarButtonItem = null;
					// Restores the base button on the UI thread, so tapping again re-enters the
					// favorites cycle.
					AMBase.RunOnUIThread(base.SetupFavoriteButtonInternal, new object[] { context });
				});
			};

			context.NavigationController.TopViewController.NavigationItem.RightBarButtonItem = new UIBarButtonItem(AMBase.StaticResources.GetBarButtonFavorite(false, clickedAction, this), UIBarButtonItemStyle.Done, (a, b) => clickedAction());
		}

		void SetupAttendeesController()
		{
			// Setup template specific properties

			this.SetupTemplateAndProperties();

			this.RefreshDataSource(AMRefreshDataFlags.All);
		}

		void SetupWebServices()
		{
			var applicationItem = AMBase.Dependency.Resolve<ApplicationItem>();

			Dictionary<string, object> urlData = new Dictionary<string, object>
			{
				{ "m", "registration" }
			};

			// One configured prototype is cloned so both services share the URL, the authorization
			// header and the success/failure handlers.
			var service = new AMWebservice(null, CMSServerHelper.GetServiceUrlFromApplicationUrl(applicationItem.ApplicationUrl, urlData));
			service.Headers.Add("Authorization", applicationItem.ApplicationCredentials);
			service.OnSuccess += this.HandleRegistrationCompleted;
			service.OnFailure += this.HandleRegistrationFailure;

			this._markAsAttendeeWebService = (AMWebservice)service.Clone();
			this._getAttendeesWebService = (AMWebservice)service.Clone();

			// The clones differ only by function name; the property name is cleared for both.
			this._getAttendeesWebService.PropertyName = "";
			this._getAttendeesWebService.FunctionName = "pn_attendees";
			this._markAsAttendeeWebService.PropertyName = "";
			this._markAsAttendeeWebService.FunctionName = "pn_register";
		}

		void HandleRegistrationFailure(object sender, AMWebserviceOnFailedEventArgs e)
		{
			// A failure posts the register call again, so repeated failures keep retrying without
			// a limit.
			this._markAsAttendeeWebService.PostAsync(true);
		}

		void HandleRegistrationCompleted(object sender, AMWebserviceOnSuccessEventArgs e)
		{
			var data = e.Result.AsDictionary();

			string result = CMSServerHelper.GetPropertyFromResult(data, "success") as string;
			string message = CMSServerHelper.GetPropertyFromResult(data, "error_message") as string;
		}

		void SetupTemplateAndProperties()
		{
			this._emptyText = AMBase.Localize("AT_LoadingText");
			this.SetupChildItems();
		}

		void SetupChildItems()
		{
			this.ShouldEnableSearching = this.IsAttendeesSearchEnabled;

			var type = typeof(ATTableCell);

			AddChildItemTemplate(new ChildItemTemplate("Content", type));
		}

		/// <summary>
		/// Runs two independent background jobs: registration or unread-badge refresh, then linking
		/// cached attendees to user entities.
		/// </summary>
		void EnsureRegistration()
		{
			var self = this;

			AMBase.RunOnBackgroundThread(i =>
			{
				var content = self.DataProvider.DataSource.Content;
				var hasUser = AMBase.ApplicationUser.LoginProvider.OfType<ApplicationUserAccountLoginProvider>().Any();

				// Registration is only requested when nothing is loaded yet and an account login
				// provider exists; otherwise only the unread badge is refreshed.
				if (content == null && hasUser)
				{
					var user = ApplicationItem.User;

					if (user != null)
					{
						Dictionary<string, object> parameters = new Dictionary<string, object>
						{
							{ "cbtitel", user.Properties["GarlaZaFullName"] },
							{ "user_id", user.Properties["GarlaZaFullName"] },
							{ "cbextra", user.Properties["GarlaZaExternalUserID"] },
							{ "cbgroup", CreateGroupID() }
						};

						self._getAttendeesWebService.AddParameters(parameters);
						self._getAttendeesWebService.PostAsync(true);
					}
				}
				else if (hasUser)
				{
					ATTabController.HasUnreadMessages((hasUnreadMessages, message) =>
					{
						self.InvokeOnMainThread(delegate
						{
							// With no unread messages the indicator is reset to an empty string.
							object unreadIndicator = "";

							if (hasUnreadMessages)
							{
								unreadIndicator = self.GetProperty("UnreadMessageIndicator");
							}

							self.SetProperty("UnreadMessageIndicator", unreadIndicator);
						});
					});
				}
			});

			AMBase.RunOnBackgroundThread(i =>
			{
				// Users are list contents with a positive CmsId; each attendee with a matching
				// CmsId gets that user's entity ID.
				var users = DataContext.CreateCMSListContentQuery().Where(lc => lc.CmsId > 0).Execute();
				var attendees = DataContext.CreateCMSListContentQuery().Execute();
				bool linkedAttendees = false;

				foreach(var a in attendees)
				{
					var u = users.FirstOrDefault(us => us.CmsId == a.CmsId);

					if (u != null)
					{
						a.RelatedEntityID = u.Entity.Identity.ID;

						linkedAttendees = true;
					}
				}

				// Saves only when at least one attendee was linked, avoiding a write when nothing
				// changed.
				if(linkedAttendees)
				{
					attendees.Save();
				}

			});
		}

		/// <summary>
		/// The group the app's attendees register in: the app's id.
		/// </summary>
		static string CreateGroupID()
		{
			return IoC.ServiceLocator.Get<ApplicationContext>()?.Application?.AppInternalId;
		}
	}
}
