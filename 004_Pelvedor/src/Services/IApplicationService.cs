using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelvedor.Services
{
	/// <summary>
	/// Keeps the installed applications and the application and item in front.
	/// </summary>
	internal interface IApplicationService
	{
		/// <summary>
		/// The installed applications keyed by drawing number.
		/// </summary>
		Dictionary<string, ApplicationInfo> InstalledApplications { get; }

		/// <summary>
		/// Sets the application item in front.
		/// </summary>
		ApplicationItem CurrentItem { set; }

		/// <summary>
		/// The application in front.
		/// </summary>
		ApplicationInfo CurrentApplication { get; }

		/// <summary>
		/// Fires when the application in front changes.
		/// </summary>
		event EventHandler<ApplicationChangedEventArgs> CurrentApplicationChanged;

		/// <summary>
		/// The newest installed (not deleted) application that holds the item with the given id.
		/// </summary>
		ApplicationInfo FindLatestPublishedApplicationInfo(Guid applicationItemId);

		/// <summary>
		/// The name of the data table that holds the rows of the given kind for the application in front.
		/// </summary>
		string BuildTableName(string name);

		/// <summary>
		/// The information of the installed application with the given drawing number; null when it
		/// is not installed.
		/// </summary>
		Task<ApplicationInfo> ApplicationInformation(string drawingNumber);

		void PerformSynchronizedOperation(Action<IApplicationService> operation);

		/// <summary>
		/// Rebuilds the application from the given data set; loaded is the application rebuilt.
		/// </summary>
		void LoadApplication(System.Data.DataSet structure, ApplicationInfo current, out ApplicationInfo loaded, ProgressCallback progress);

		/// <summary>
		/// Notes that the data of the address was fetched again now.
		/// </summary>
		void MarkAsUpdated(string url);

		/// <summary>
		/// The installed applications of the given kind.
		/// </summary>
		IEnumerable<T> GetApplications<T>() where T : ApplicationInfo;

		/// <summary>
		/// Fires when the signed-in user changed (signed in, registered or updated).
		/// </summary>
		event EventHandler ApplicationUserDidUpdate;

		/// <summary>
		/// Confirms the registration of NewUser with the code that was mailed; false when the
		/// backend refuses the code or cannot be reached.
		/// </summary>
		Task<bool> ConfirmRegisterNewUser(string confirmationCode);

		/// <summary>
		/// The signed-in user (a device without one: the null user).
		/// </summary>
		Pelvedor.DataModel.ApplicationUser CurrentUser { get; }

		/// <summary>
		/// Reads the user's card at the portal again (its points and coupons); false when it cannot
		/// be had.
		/// </summary>
		Task<bool> UpdateRegisteredUser(Pelvedor.DataModel.ApplicationUser user);

		/// <summary>
		/// Everything kept of the environment's applications is read again when next asked for.
		/// </summary>
		void InvalidateAllCaches(string environment);

		/// <summary>
		/// The contents the page of the id holds (its item's rows).
		/// </summary>
		System.Collections.Generic.IEnumerable<CampaignCMSListContent> GetChildContent(Guid pageId, object state);

		/// <summary>
		/// Signs the user in; the signed-in user, or null when the sign-in fails.
		/// </summary>
		Task<DataModel.ApplicationUser> LoginExistingUser(string email, string password);

		/// <summary>
		/// Tells the ApplicationUserDidUpdate listeners that the user changed.
		/// </summary>
		void RaiseApplicationUserDidUpdate();

		/// <summary>
		/// Fetches the attachment of the message (or its thumbnail) into the attachments folder; a
		/// fetched one is fetched again only when forced.
		/// </summary>
		System.Threading.Tasks.Task UpdateAttachment(Guid messageId, bool force, bool as_thumbnail = false);

		/// <summary>
		/// Saves the user's name, email address and phone number as the signed-in user's (at the
		/// backend too with the Remote strategy), with a progress notice when asked.
		/// </summary>
		Task<ApplicationUserUpdateResult> CreateUpdateLocalApplicationUserAsync(DataStrategy strategy, DataModel.ApplicationUser applicationUser, bool showLoadingIndicator);
	
		/// <summary>
		/// The service's work queued for later on the main loop.
		/// </summary>
		EventQueue EventQueue { get; }

		/// <summary>
		/// The app's root screen and its trail.
		/// </summary>
		RootNavigation Root { get; }
	}
}
