using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Pelvedor.Environment;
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

	protected CoffeeEncryption CurrentUserCrypto => ApplicationContext.Current.CurrentEnvironment.CurrentUser.Crypto;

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
				LoginProvider = LoginProviderType.Email,
				Name = Strings.GetLocalizedString (Environment.Environment.GlobalDevelopmentLanguage, StringIdLoginProviders.Email),
				Sequence = 0
			},
			new ApplicationUserAccountLoginProvider {
				Id = Constants.LoginProviderIdFacebook, 
				LoginProvider = LoginProviderType.Facebook,
				Name = Strings.GetLocalizedString (Environment.Environment.GlobalDevelopmentLanguage, StringIdLoginProviders.Facebook),
				Sequence = 1
			},
			new ApplicationUserAccountLoginProvider {
				Id = Constants.LoginProviderIdTwitter, 
				LoginProvider = LoginProviderType.Twitter,
				Name = Strings.GetLocalizedString (Environment.Environment.GlobalDevelopmentLanguage, StringIdLoginProviders.Twitter),
				Sequence = 2
			}
		};

		var managedProviders  = new List<ApplicationUserAccountLoginProvider> ();

		foreach (var provider in providers) {
			if (provider.LoginProvider == LoginProviderType.Email) {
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

	void ShowUserLoginControllerPopup (ApplicationInfo? application, bool allowUserToCancelLogin, string? loginContext = null)
	{
		// Only show if the current environment has already created a directory that the user may use to persist data that we store
		if (!ApplicationContext.Current.CurrentEnvironment.CurrentUserFolderIsCreated) {
			Debug.Print ("Current environment not yet initialized.");
			return;
		}
	}

	void ShowLoginPopup (ApplicationInfo? application, bool allowUserToCancelLogin, string? loginContext = null)
	{
		Debug.Print ("ApplicationUserAccountService.ShowLoginPopup ({0} (Threaded: {1})", application!.Id, NSThread.Current.IsMainThread ? "No" : "Yes");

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
		ReadSupportedLoginProviders (e.NewApplicationInfo);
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
	#endregion // Instance methods
}
