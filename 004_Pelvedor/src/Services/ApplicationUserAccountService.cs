using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;

using Pelvedor.DataModel;

using Foundation;

namespace Pelvedor.Services;

/// <summary>
/// Provides a service of the Application User Account service.
/// </summary>
[Preserve (AllMembers = true)]
class ApplicationUserAccountService: IApplicationUserAccountService
{
	#region Constructors and Destructors

	readonly IApplicationService? applicationService;
	readonly IPelvedorUsageService? pelvedorUsageService;
	ReadOnlyCollection<ApplicationUserAccountLoginProvider>? supportedLoginProviders = null;

	protected CoffeeEncryption CurrentUserCrypto => new CoffeeEncryption (ContextService.Context.GetCurrentUser ()?.Token ?? string.Empty);

	public ReadOnlyCollection<ApplicationUserAccountLoginProvider>? SupportedLoginProviders
	{
		get => supportedLoginProviders;
	}

	private ApplicationUserAccountService ()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Pelvedor.Services.ApplicationUserAccountService"/> class.
	/// </summary>
	/// <param name="usageService">Usage service.</param>
	public ApplicationUserAccountService (IPelvedorUsageService? usageService)
	{
		this.pelvedorUsageService = usageService;
	}
	#endregion // Constructors and Destructors

	#region Instance methods

	void CallErrorHandler (Action<int, string, string>? onError, int statusCode, string title, string? statusMessage)
	{
		if (onError == null) {
			Debug.Print ("Error: " + title + "; message: " + statusMessage);
			return;
		}

		onError (statusCode, title, statusMessage!);
		Debug.Print ("Error: " + title + "; message: " + statusMessage);
	}

	void ReadSupportedLoginProviders (ApplicationInfo? application)
	{
		var existingProviders = application!.CurrentApplicationUserAccountLoginProvider;

		var providers = new List<ApplicationUserAccountLoginProvider> {
			new ApplicationUserAccountLoginProvider {
				Id = Constants.LoginProviderIdEmail,
				LoginProvider = Environment.LoginProvider.PelveDor,
				Name = Strings.GetLocalizedString (Strings.DevelopmentLanguage, StringIdLoginProviders.Email),
				Sequence = 0
			},
			new ApplicationUserAccountLoginProvider {
				Id = Constants.LoginProviderIdFacebook, 
				LoginProvider = Environment.LoginProvider.Facebook,
				Name = Strings.GetLocalizedString (Strings.DevelopmentLanguage, StringIdLoginProviders.Facebook),
				Sequence = 1
			},
			new ApplicationUserAccountLoginProvider {
				Id = Constants.LoginProviderIdTwitter, 
				LoginProvider = Environment.LoginProvider.Twitter,
				Name = Strings.GetLocalizedString (Strings.DevelopmentLanguage, StringIdLoginProviders.Twitter),
				Sequence = 2
			}
		};

		var managedProviders  = new List<ApplicationUserAccountLoginProvider> ();

		foreach (var provider in providers) {
			if (provider.LoginProvider == Environment.LoginProvider.PelveDor) {
				managedProviders.Add (provider);
				continue;
			}

			var existingProviderIndex = existingProviders.FindIndex (applicationUserAccountLoginProvider => applicationUserAccountLoginProvider.LoginProvider == provider.LoginProvider);

			if (existingProviderIndex < 0) {
				continue;
			}

			managedProviders.Add (provider);

			existingProviders.RemoveAt (existingProviderIndex);
		}

		foreach (var existingProvider in existingProviders) {
			managedProviders.Add (existingProvider);
		}

		this.supportedLoginProviders = managedProviders.AsReadOnly ();
	}

	/// <summary>
	/// The providers the user can sign in with; when no change of application was heard yet, they
	/// are read for the application in front first.
	/// </summary>
	internal ReadOnlyCollection<ApplicationUserAccountLoginProvider>? ReadSupportedLoginProvidersIfNeeded ()
	{
		var application = ContextService.Context.GetApplicationOrNull ();
		if (supportedLoginProviders == null && application != null)
			ReadSupportedLoginProviders (application);
		return supportedLoginProviders;
	}

	void ShowUserLoginControllerPopup (ApplicationInfo? application, bool allowUserToCancelLogin, string? loginContext = null)
	{
		var result = loginPopup ??= new TaskCompletionSource<bool> ();
		// Only show if the current environment has already created a directory that the user may use to persist data that we store
		if (!Directory.Exists (ContextService.Context.CurrentApplicationUserFolder)) {
			Debug.Print ("Current environment not yet initialized.");
			result.TrySetResult (false);
			return;
		}

		// The app's log-in screen is shown over the screen in front (with a close button when the user may
		// cancel); it tells whether the user signed in there.
		var item = System.Linq.Enumerable.FirstOrDefault (IoC.ServiceLocator.Get<ApplicationContext> ()?.Application?.FlattenedForEach () ?? new ApplicationItem[0], i => i.Widget == "UserLogin");
		if (!(item?.LoadViewController () is Pelvedor.Widgets.Login.UserLoginController login)) {
			result.TrySetResult (false);
			return;
		}
		UIManager.PresentViewControllerDW (null, login, true, true, (s, e) => result.TrySetResult (false));
		if (!allowUserToCancelLogin)
			login.NavigationItem.LeftBarButtonItem = null;
		login.LoginCompleteHandler = () => {
			if (HasRequiredAuthorizationLevel (Environment.AuthorizationLevel.Authorized))
				result.TrySetResult (true);
		};
	}

	TaskCompletionSource<bool>? loginPopup;

	/// <summary>
	/// Whether the user signed in at the log-in asked for last (made when it is asked for, as it is shown on the main
	/// thread later); false when it was closed without, could not be shown, or none was asked for.
	/// </summary>
	internal Task<bool> LoginPopupResult => loginPopup?.Task ?? Task.FromResult (false);

	void ShowLoginPopup (ApplicationInfo? application, bool allowUserToCancelLogin, string? loginContext = null)
	{
		Debug.Print ("ApplicationUserAccountService.ShowLoginPopup ({0} (Threaded: {1})", application!.Id, NSThread.Current.IsMainThread ? "No" : "Yes");
		loginPopup = new TaskCompletionSource<bool> ();

		if (NSThread.Current.IsMainThread)
			ShowUserLoginControllerPopup (application, allowUserToCancelLogin, loginContext);
		else {
			NSOperationQueue.MainQueue.AddOperation (() => {
				try {
					ShowUserLoginControllerPopup (application, allowUserToCancelLogin, loginContext);
				} catch (Exception ex) {
					Debug.Print ("Failed to show login because: " + ex.ToString ());

					#if DEBUG
					throw;
					#endif
				}
			});
		}
	}

	private void HandleApplicationChanged (object? s, ApplicationChangedEventArgs e)
	{
		ReadSupportedLoginProviders (e.NewApplication);
	}

	void PostLoginActivity (string? jsonString)
	{
		this.pelvedorUsageService!.Post (jsonString, (success, response, userInfo) => {
			var statusCode = userInfo is NSHttpUrlResponse httpResponse ? (int)httpResponse.StatusCode : 0;
			if (statusCode != 200) {
				Debug.Print ("Failed to post login activity because: " + (response ?? "No response returned"));
			}
		});
	}

	/// <summary>
	/// No sign-in service is reachable here: every call that needs it fails with this reason.
	/// </summary>
	const string NoSignInService = "no sign-in service";

	/// <summary>
	/// Changes the signed-in user's password at the portal's ChangePassword call; a wrong current
	/// password, or no answer, fails with the portal's reason.
	/// </summary>
	public ApplicationUserAccountChangePasswordResult ChangePassword (string currentPassword, string newPassword)
	{
		var result = PostToPortal ("ChangePassword", "token", ContextService.Context.GetCurrentUser ()?.Token, "current", currentPassword, "password", newPassword);
		if (result.Error != null || result.StatusCode != 200) {
			var reason = result.Error?.Message ?? result.Result;
			Debug.Print ("Failed to change password because: " + reason);
			return new ApplicationUserAccountChangePasswordResult { Success = false, FailureReason = reason };
		}
		return new ApplicationUserAccountChangePasswordResult { Success = true };
	}

	public Task<bool> ChangePasswordAsync (string reason)
	{
		Debug.Print ("Failed to change password (" + reason + ") because: " + NoSignInService);
		return Task.FromResult (false);
	}

	public Task<ApplicationUserAccountChangePasswordResult> ChangePasswordAsync (string currentPassword, string newPassword)
	{
		return Task.Run (() => ChangePassword (currentPassword, newPassword));
	}

	public bool HasRequiredAuthorizationLevel (Environment.AuthorizationLevel requiredAuthorizationLevel)
	{
		var currentLevel = ContextService.Context.GetCurrentUser ()?.Level ?? Environment.AuthorizationLevel.Unauthorized;
		return currentLevel >= requiredAuthorizationLevel;
	}

	public bool IsInRole (Environment.AuthorizationLevel requiredAuthorizationLevel, bool allowUserToCancelLogin = true, string loginContext = "application")
	{
		if (HasRequiredAuthorizationLevel (requiredAuthorizationLevel))
			return true;

		var application = ContextService.Context.GetApplicationOrNull ();
		if (application != null)
			ShowLoginPopup (application, allowUserToCancelLogin, loginContext);
		return false;
	}

	public Task<bool> IsInRoleAsync (Environment.AuthorizationLevel requiredAuthorizationLevel, bool allowUserToCancelLogin = true, string loginContext = "application")
	{
		return Task.Run (() => IsInRole (requiredAuthorizationLevel, allowUserToCancelLogin, loginContext));
	}

	/// <summary>
	/// Signs in at the portal's Login call: the answer's user becomes the current user. A refused
	/// password, or no answer, fails; a blocked account is reported as such.
	/// </summary>
	public Environment.LoginResult Login (string emailAddress, string password)
	{
		var call = new ExternalWebCall (LaunchHelper.PortalUrl + "Login", Environment.DataProviderMethod.POST) {
			Body = "user=" + Uri.EscapeDataString (emailAddress ?? string.Empty) + "&password=" + Uri.EscapeDataString (password ?? string.Empty)
		};
		var result = IoC.ServiceLocator.Get<IWebWorkerService> ().Execute (call);
		if (result.Error != null || result.StatusCode != 200) {
			Debug.Print ("Failed to log in because: " + (result.Error?.Message ?? result.Result));
			return result.StatusCode == 403 ? Environment.LoginResult.UserIsBlocked : Environment.LoginResult.Failed;
		}
		var answer = new System.Data.DataSet ();
		answer.ReadXml (new StringReader (result.Result));
		var row = answer.Tables ["User"].Rows [0];
		var user = new ApplicationUser {
			AccountId = Guid.Parse (Convert.ToString (row ["Id"])),
			Token = Convert.ToString (row ["Token"]),
			EmailAddress = Convert.ToString (row ["Email"]),
			FullName = Convert.ToString (row ["Name"]),
			PhoneNumber = row.Table.Columns.Contains ("Phone") ? Convert.ToString (row ["Phone"]) : null,
			AuthorizationLevel = Convert.ToInt32 (row ["Level"]),
			RequiresLogin = false
		};
		ContextService.Context.GetApplicationOrNull ()!.ApplicationUserInstance = user;
		// The user's id and pass key, as the widgets that call the portal for the user read them.
		var settings = IoC.ServiceLocator.Get<IApplicationSettingsService> ();
		settings.SaveValue (SettingsNames.UserPersonId, user.AccountId.ToString ());
		settings.SaveValue (SettingsNames.UserPasskey, user.Token);
		return Environment.LoginResult.Success;
	}

	public Task<Environment.LoginResult> LoginAsync (string emailAddress, string password)
	{
		return Task.Run (() => Login (emailAddress, password));
	}

	public Environment.LoginResult LoginWithExternalProvider (ApplicationUserAccountLoginProvider provider, ApplicationItem requestingApplicationItem)
	{
		Debug.Print ("Failed to log in with an external provider because: " + NoSignInService);
		return Environment.LoginResult.Failed;
	}

	public Task<Environment.LoginResult> LoginWithExternalProviderAsync (ApplicationUserAccountLoginProvider provider, ApplicationItem requestingApplicationItem)
	{
		return Task.Run (() => LoginWithExternalProvider (provider, requestingApplicationItem));
	}

	public Environment.LoginResult LogOff ()
	{
		Debug.Print ("Failed to log off because: " + NoSignInService);
		return Environment.LoginResult.Failed;
	}

	public Task<Environment.LoginResult> LogOffAsync ()
	{
		return Task.Run (() => LogOff ());
	}

	/// <summary>
	/// Asks the portal's ForgotPassword call to send the user of the address a new password; an
	/// unknown address, or no answer, fails.
	/// </summary>
	public bool ResetPassword (string emailAddress)
	{
		var result = PostToPortal ("ForgotPassword", "email", emailAddress);
		if (result.Error != null || result.StatusCode != 200) {
			Debug.Print ("Failed to reset password because: " + (result.Error?.Message ?? result.Result));
			return false;
		}
		return true;
	}

	public Task<bool> ResetPasswordAsync (string emailAddress)
	{
		return Task.Run (() => ResetPassword (emailAddress));
	}

	public bool SignUp (string emailAddress, string password, string fullName, string phoneNumber, Action<int, string, string> onError)
	{
		CallErrorHandler (onError, 0, "Sign up failed", NoSignInService);
		return false;
	}

	public Task<bool> SignUpAsync (string emailAddress, string password, string fullName, string phoneNumber, Action<int, string, string> onError)
	{
		return Task.Run (() => SignUp (emailAddress, password, fullName, phoneNumber, onError));
	}

	public bool Verify (string verifiationCode, Action<int, string, string> onError)
	{
		CallErrorHandler (onError, 0, "Verification failed", NoSignInService);
		return false;
	}

	public Task<bool> VerifyAsync (string verificationCode, Action<int, string, string> onError)
	{
		return Task.Run (() => Verify (verificationCode, onError));
	}

	/// <summary>
	/// Sends the signed-in user's new name, address and phone number to the portal's
	/// UpdateUserProfile call; the answer's values become the current user's.
	/// </summary>
	public bool UpdateUserProfile (string name, string email, string phonenumber)
	{
		var user = ContextService.Context.GetCurrentUser ();
		var result = PostToPortal ("UpdateUserProfile", "token", user?.Token, "name", name, "email", email, "phone", phonenumber);
		if (user == null || result.Error != null || result.StatusCode != 200) {
			Debug.Print ("Failed to update the user profile because: " + (result.Error?.Message ?? result.Result));
			return false;
		}
		var answer = new System.Data.DataSet ();
		answer.ReadXml (new StringReader (result.Result));
		var row = answer.Tables ["User"].Rows [0];
		user.FullName = Convert.ToString (row ["Name"]);
		user.EmailAddress = Convert.ToString (row ["Email"]);
		user.PhoneNumber = Convert.ToString (row ["Phone"]);
		return true;
	}

	/// <summary>
	/// Posts the form of the name and value pairs to the portal's call.
	/// </summary>
	static ExternalWebCallResult PostToPortal (string command, params string [] form)
	{
		var body = new System.Text.StringBuilder ();
		for (int i = 0; i + 1 < form.Length; i += 2)
			body.Append (i == 0 ? "" : "&").Append (form [i]).Append ('=').Append (Uri.EscapeDataString (form [i + 1] ?? string.Empty));
		var call = new ExternalWebCall (LaunchHelper.PortalUrl + command, Environment.DataProviderMethod.POST) {
			Body = body.ToString ()
		};
		return IoC.ServiceLocator.Get<IWebWorkerService> ().Execute (call);
	}
	#endregion // Instance methods
}
