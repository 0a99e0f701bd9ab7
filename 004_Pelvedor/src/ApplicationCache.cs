using System;
using System.Collections.Generic;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// What the device keeps of the loyalty programme: the signed-in user with the customer info
	/// kept for it, the campaigns whose changes screens want to hear of, and the reward items.
	/// </summary>
	internal class ApplicationCache
	{
		internal const string CachedCampaignCustomerInfoStoreKey = "CampaignCustomerInfo";
		internal const string CachedCampaignCustomerInfoCollectionKey = "Customers";

		internal static ApplicationCache Instance { get; } = new ApplicationCache();

		/// <summary>
		/// The signed-in user (the null user on a device without one).
		/// </summary>
		internal static ApplicationUser ApplicationUser
		{
			get { return ContextService.Context.GetCurrentUser() ?? ApplicationUser.CreateNull(); }
		}

		/// <summary>
		/// The environment the caches are of: the portal's address.
		/// </summary>
		internal static ApplicationEnvironment ApplicationEnvironment
		{
			get { return new ApplicationEnvironment { Url = LaunchHelper.PortalUrl, LocationId = ApplicationLocation.LocationId }; }
		}

		/// <summary>
		/// The location (shop) the device serves: the app's own.
		/// </summary>
		internal static ApplicationLocation ApplicationLocation
		{
			get
			{
				var app = ContextService.Context.GetApplicationOrNull();
				return new ApplicationLocation { LocationId = app == null ? Guid.Empty : app.Id, Name = app == null ? null : app.Name };
			}
		}

		/// <summary>
		/// Whom the device serves now: an employee at the counter unless a customer checked in
		/// on it.
		/// </summary>
		internal static ApplicationStatusType ApplicationStatus { get; set; } = ApplicationStatusType.Employee;

		/// <summary>
		/// Whether the device receives push messages.
		/// </summary>
		internal bool IsPushEnabled { get; set; } = true;

		readonly Dictionary<CMSListContent.CMSCampaignType, List<Action>> notifications = new Dictionary<CMSListContent.CMSCampaignType, List<Action>>();
		readonly Dictionary<string, string> savedCustomerInfo = new Dictionary<string, string>();

		internal CampaignManager CampaignManager { get; private set; }

		internal ApplicationCache()
		{
			CampaignManager = new CampaignManager(this);
		}

		internal bool IsCampaignActivitySession { get; set; }

		internal bool IsCampaignOfSessionUpdated { get; set; }

		/// <summary>
		/// The items of the rewards the app shows.
		/// </summary>
		internal List<ApplicationItem> InternalRewards { get; } = new List<ApplicationItem>();

		/// <summary>
		/// Keeps the signed-in user's customer info (its points) under the keys.
		/// </summary>
		internal void SaveLocalCustomerInfo(string storeKey, string collectionKey)
		{
			var user = ApplicationUser;
			lock (savedCustomerInfo)
				savedCustomerInfo[storeKey + "/" + collectionKey + "/" + user.ApplicationUserId] = user.CustomerInfo == null ? null : user.CustomerInfo.TotalPoints.ToString();
		}

		/// <summary>
		/// The update is made to the user of the id when it is the signed-in one (whose account the
		/// device keeps).
		/// </summary>
		internal void UpdateCachedUserAccount(string key, Guid userId, Action<ApplicationUser> update, string contentId, CMSListContent.CMSType type, CMSListContent.CMSType source)
		{
			var user = ApplicationUser;
			if (user.ApplicationUserId == userId && update != null)
				update(user);
		}

		/// <summary>
		/// The update is made to the user of the id when it is the signed-in one, for the app item and
		/// content of the campaign (kind, source, single item, tags).
		/// </summary>
		internal void UpdateCachedUserAccount(string key, Guid userId, Action<ApplicationUser> update, string appItemId, string cmsAppItemId, CMSListContent.CMSType type, CMSListContent.CMSSource source, bool isSingleItem, params string[] tags)
		{
			UpdateCachedUserAccount(key, userId, update, cmsAppItemId, type, CMSListContent.CMSType.ContentfulList);
		}

		/// <summary>
		/// The action runs each time the campaigns of the type change (PerformInvalidation).
		/// </summary>
		internal void RegisterCampaignForNotification(CMSListContent.CMSCampaignType type, Action action)
		{
			lock (notifications)
			{
				List<Action> actions;
				if (!notifications.TryGetValue(type, out actions))
					notifications[type] = actions = new List<Action>();
				actions.Add(action);
			}
		}

		internal IList<Action> NotificationsOf(CMSListContent.CMSCampaignType type)
		{
			lock (notifications)
			{
				List<Action> actions;
				return notifications.TryGetValue(type, out actions) ? actions.ToArray() : new Action[0];
			}
		}

		internal IEnumerable<CMSListContent.CMSCampaignType> NotifiedTypes
		{
			get { lock (notifications) return new List<CMSListContent.CMSCampaignType>(notifications.Keys); }
		}

		/// <summary>
		/// Reads the signed-in user's card again; a failure is told with the title and message.
		/// </summary>
		internal async void FetchUserInfoAsync(string title, string message, bool showFailure)
		{
			var service = IoC.ServiceLocator.Get<IApplicationService>();
			var ok = await service.UpdateRegisteredUser(ApplicationUser);
			if (!ok && showFailure)
				IoC.ServiceLocator.Get<IUIService>().Alert(title, message);
		}

		/// <summary>
		/// The item shows the content.
		/// </summary>
		internal void UpdateAppItemFromCMS(ApplicationItem item, CMSListContent content)
		{
			if (item != null)
				item.Source = content;
		}
	}
}
