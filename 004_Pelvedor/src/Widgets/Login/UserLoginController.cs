/*
 * Runs the sign-in screen, with username and password fields, a login button, a register button
 * and external provider buttons. Password recovery starts from the password field's link.
 * AMSetupControls wires everything in a fixed order. Logins from the button, the return key or a
 * provider button all end in HandleLoginResult, which closes the screen on success or for a
 * blocked user and shows an alert otherwise. Callers can add their own login behaviour through the
 * CustomLoginHandler and LoginCompleteHandler setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using CoreAnimation;
using UIKit;
using ObjCRuntime;
using CoreGraphics;
using Newtonsoft.Json;

using Pelvedor.Widgets.DataList;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.Services.IOS;

using System.Runtime.CompilerServices;

namespace Pelvedor.Widgets.Login
{
	[Preserve(AllMembers=true)]
	[Widget("UserLogin")]
	[WidgetLayout("Widgets/Login/UserLoginControllerTemplate.xml")]
	class UserLoginController : WidgetBase
	{	
		/// <summary>
		/// Keys looked up on ApplicationItem; the username label and placeholder keys apply only
		/// when customTemplate is set.
		/// </summary>
		internal const string ShowRegisterButtonProperty = "ShowRegisterButton";
		internal const string ShowLoginControlsProperty = "ShowLoginControls";
		internal const string WebserviceLoginProperty = "WebserviceLogin";
		internal const string UsernameLabelTextProperty = "UsernameLabelText";
		internal const string UsernamePlaceholderProperty = "UsernamePlaceHolder";

		internal const string LoginHandlerArgument = "LoginHandler";
		internal const string LoginCompleteHandlerArgument = "LoginCompleteHandler";
		
		/// <summary>
		/// Compared with the password text; a matching text is cleared.
		/// </summary>
		protected string placeHolderPassword;
		protected DWTextField txtUsername;
		protected DWTextField txtPassword;
		protected DWButton btnLogin;
		protected DWButton btnRegister;
		protected bool customTemplate;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public UserLoginController (IntPtr ptr) : base (ptr)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override void ViewDidStart ()
		{
			base.ViewDidStart ();
		}
		
		internal virtual bool ShowRegisterButton {
			[MethodImpl (MethodImplOptions.NoInlining)]
			set {
				if (btnRegister != null) {
					// Set-only; with no register button in the layout, the value is ignored.
					btnRegister.Hidden = !value;
				}
			}
		}
		
		internal virtual Func<string, string, bool> CustomLoginHandler {
			[MethodImpl (MethodImplOptions.NoInlining)]
			set {
				
				// Passes both field texts to the caller's function and ignores its return value.
				// Unlike LoginCompleteHandler, this setter does not remove
				// HandleLoginButtonClicked, so if that handler is already wired a tap runs both.
				Action loginAction = () => {

					value (txtUsername.Text, txtPassword.Text);
				};

				if (btnLogin != null) {
					btnLogin.TouchUpInside += (s, e) => loginAction ();
				} else {
					// Without a login button, the return key on either field triggers the action.
					// The password field's return key also runs HandleLoginButtonClicked, which
					// SetupPasswordTextField wired.
					txtPassword.EditingDidEndOnExit += (sender, e) => loginAction ();
					txtUsername.EditingDidEndOnExit += (sender, e) => loginAction ();
				}
			}
		}
		
		/// <summary>
		/// The completion callback runs only when the sign-in returns without throwing,
		/// whatever the login status; a throw is logged and the callback is skipped. This sign-in
		/// takes the place of the button's own, so a tap signs in once.
		/// </summary>
		internal virtual Action LoginCompleteHandler {
			[MethodImpl (MethodImplOptions.NoInlining)]
			set {
				
				Action loginAction = () => {
					try {
						// This login is synchronous and runs on the calling thread, unlike the
						// awaited LoginAsync that the button uses.
						var result = ServiceLocator.Get<IApplicationUserAccountService> ().Login (txtUsername.Text, txtPassword.Text);

						HandleLoginResult (result);

						value ();

					} catch (Exception e) {
						Debug.Error ("{0}: {1}", "LoginCompleteHandler", e.Message);
					}
				};

				if (btnLogin != null) {
					// The removal only works if SetupLoginButton has already attached the default
					// handler. If this setter runs first, a later SetupLoginButton adds that
					// handler again.
					btnLogin.TouchUpInside -= HandleLoginButtonClicked;
					btnLogin.TouchUpInside += (s, e) => loginAction ();
				} else {
					txtPassword.EditingDidEndOnExit += (sender, e) => loginAction ();
					txtUsername.EditingDidEndOnExit += (sender, e) => loginAction ();;
				}
			}
		}
		
		internal virtual string UsernameLabel {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get {
				// Falls back to the key name itself, not to a localized string.
				return ApplicationItem[UsernameLabelTextProperty] ?? "LoginUsernameCaption";
			}
		}
				
		internal virtual string UserNamePlaceHolder {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get {
				return ApplicationItem[UsernamePlaceholderProperty] ?? "LoginUsernamePlaceholder";
			}
		}

		internal virtual string LoginDescription {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get {
				string defaultDescriptionText = LocalizedStrings.BT("DefaultLoginDescriptionText");
				// Only a custom template reads the item's Description. The localized default
				// applies otherwise, and also when Description is missing.
				return (customTemplate) ? ApplicationItem["Description"] ?? defaultDescriptionText : defaultDescriptionText;
			}
		}
		
		#region Setup Controls
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public UserLoginController ()
		{
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override void AMSetupControls ()
		{			
			// txtPassword is used here without a null check, so the layout must supply it.
			txtPassword.SecureTextEntry = true;
			
			SetupDescriptionText ();
			SetupRegisterButton ();
			SetupUsernameTextField ();
			SetupPasswordTextField ();
			SetupLoginButton ();
			
			SetupLoginProviderButtons ();

			// Runs after the handlers are wired, so a placeholder password does not stay in the
			// field when the screen opens.
			if (txtPassword.Text == placeHolderPassword) {
				txtPassword.Text = "";
			}	
			
			SetupForgotMyPassword();
			
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupDescriptionText ()
		{
			var loginDescriptionText = LoginDescription;
			var label = View.GetLabel(TagList.LoginDescription);
			if(label != null){
				label.Text = loginDescriptionText;
			}
				
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupLoginProviderButtons ()
		{
			var orLable = View.GetLabel(TagList.LoginOrLabel);
			var buttonContainer = View.GetContainer(TagList.LoginButtonView);

			// A provider must both be an external provider the account service supports and be
			// configured on the application; ids match case-insensitively.
			var availableProviders = (ServiceLocator.Get<IApplicationUserAccountService> ().SupportedLoginProviders ?? Enumerable.Empty<ApplicationUserAccountLoginProvider> ()).Where(p => p.LoginProvider != Environment.LoginProvider.PelveDor);
			var configuredProviders = (ApplicationItem.ApplicationInfo?.CurrentApplicationUserAccountLoginProvider ?? new List<ApplicationUserAccountLoginProvider> ())
				.Where(p => availableProviders.Any(a => string.Equals(p.Id, a.Id, StringComparison.InvariantCultureIgnoreCase)))
				.ToArray();

			// The "or" label and the provider container appear only when at least one configured
			// provider is supported; otherwise they keep their layout state.
			if(configuredProviders.Count() > 0){
				orLable.Hidden = false;
				buttonContainer.Hidden = false;

				foreach (var provider in configuredProviders) {
					DWButton result = null;
					
					// The callback fires only for ids known to the switch in
					// InternalCreateProviderButton. An unknown id leaves result null, and no
					// button is wired for it.
					InternalCreateProviderButton (provider, buttonContainer, button => {
						result = button;										
					});

					if (result != null) {
						result.TouchUpInside += async (s, e) =>
						{
							var loginResult = await ServiceLocator.Get<IApplicationUserAccountService> ().LoginWithExternalProviderAsync (provider, ApplicationItem);
							// The awaited result goes to HandleLoginResult on the main thread,
							// since that method shows alerts or dismisses the controller.
							BeginInvokeOnMainThread (() => HandleLoginResult (loginResult));
						};
					}
				}
			}

		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleLoginResult (Environment.LoginResult? result)
		{

			if (result != null) {
				// A blocked user also closes the screen. Any other status, and a null result, show
				// the same invalid username and password alert.
				if (result == Environment.LoginResult.UserIsBlocked ||
					result == Environment.LoginResult.Success) {
			
					DismissController ();
				
				} else {	
					UIAlertView alert = new UIAlertView(LocalizedStrings.Instance.GetString("InvalidUsernameAndPasswordTitle"),
					                  LocalizedStrings.Instance.GetString("InvalidUsernameAndPasswordMessage"),
					                  null,
					                  LocalizedStrings.Instance.GetString("Ok"));
					alert.Show();			
				}
			} else {
				UIAlertView alert = new UIAlertView(LocalizedStrings.Instance.GetString("InvalidUsernameAndPasswordTitle"),
				                  LocalizedStrings.Instance.GetString("InvalidUsernameAndPasswordMessage"),
				                  null,
				                  LocalizedStrings.Instance.GetString("Ok"));
				alert.Show();			

			}
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupLoginButton ()
		{
			if (btnLogin == null) {
				return;
			}

			try {
				btnLogin.TouchUpInside += HandleLoginButtonClicked;
			} catch (Exception e) {
				Debug.Error ("{0}: {1}", "SetupLoginButton/HandleLoginButtonClicked", e.Message);
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupRegisterButton ()
		{
			if (btnRegister == null) {
				return;
			}

			try {
				btnRegister.TouchUpInside += HandleRegisterButtonClicked;
			} catch (Exception e) {
				Debug.Error ("{0}: {1}", "SetupRegisterButton/HandleRegisterButtonClicked", e.Message);
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupPasswordTextField ()
		{
			if (txtPassword == null) {
				return;
			}
		
			// Enforce that the password is lower case			
			txtPassword.EditingChanged += (sender, e) => {
				// Assigns only when the text differs, so a typed "Abc" becomes "abc" while
				// already-lowercase text is left untouched.
				if (txtPassword.Text != txtPassword.Text.ToLower ()) {
					txtPassword.Text = txtPassword.Text.ToLower ();
				}
			};
			
			// SetupForgotMyPassword adds a second LinkTaped handler, so the same tap also starts
			// password recovery.
			txtPassword.LinkTaped += (sender, e) => {
				if (txtPassword.Text == placeHolderPassword) {
					txtPassword.Text = "";
				}				
				txtPassword.Text = txtPassword.Text.ToLower ();					
			};

			// The return key on the password field runs the same login as the button.
			txtPassword.EditingDidEndOnExit += HandleLoginButtonClicked;

		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupUsernameTextField ()
		{
			if(txtUsername != null){
				// A custom template may override the label and placeholder with item properties.
				// Otherwise, or when those properties are missing, the localized defaults are
				// used.
				View.GetLabel (TagList.UsernameLabel).Text = customTemplate ? ApplicationItem[UsernameLabelTextProperty] ?? LocalizedStrings.BT("LoginUsernameCaption") : LocalizedStrings.BT("LoginUsernameCaption");
				txtUsername.Placeholder = customTemplate ? ApplicationItem[UsernamePlaceholderProperty] ?? LocalizedStrings.BT("LoginUsernamePlaceholder") : LocalizedStrings.BT("LoginUsernamePlaceholder");
			} else {
				Debug.TraceFormat("{0}: {1}", "UserLoginController#SetupUsernameTextField", "txtUsername is null");
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupForgotMyPassword ()
		{
			try {
				
				// The password field's link is the only entry to HandleForgotPasswordClicked in
				// this class.
				txtPassword.LinkTaped += (sender, e) => {			
					HandleForgotPasswordClicked ();
				};
			
			} catch (Exception e) {
				Debug.Error ("{0}: {1}", "SetupForgotMyPassword", e.Message);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void ShowOverlay ()
		{
			// Both overlay helpers do nothing when there is no activity indicator view.
			if (activityIndicatorView != null) {
				activityIndicatorView.Hidden = false;
				activityIndicatorView.AnimateFadeOpacity (Constants.fadeAnimationDurationInSeconds, true);
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void HideOverlay ()
		{
			if (activityIndicatorView != null) {
				activityIndicatorView.Hidden = true;
				activityIndicatorView.AnimateFadeOpacity (Constants.fadeAnimationDurationInSeconds, false);
			}
		}

		#endregion
		
		#region Handle Actions
		
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		async void HandleLoginButtonClicked (object sender, EventArgs e)
		{
			try {
				
				// Exceptions from the request are logged, and no alert is shown.
				var loginResult = await ServiceLocator.Get<IApplicationUserAccountService> ().LoginAsync (txtUsername.Text, txtPassword.Text);

				BeginInvokeOnMainThread (() => HandleLoginResult (loginResult));

				
			} catch (Exception ex) {
				Debug.Error ("{0}: {1}", "HandleLoginButtonClicked", ex.Message);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleForgotPasswordClicked ()
		{
			try {
			
				// The username text is used as the recovery email address.
				var applicationUser = new ApplicationUser {
					EmailAddress = txtUsername.Text
				};

				UIAlertView alert = new UIAlertView ("", "", null, LocalizedStrings.Instance.GetString("Cancel"));
				alert.AddButton (LocalizedStrings.Instance.GetString("Ok"));
				
				alert.Message = LocalizedStrings.Instance.GetString("ForgotPasswordTitle");
				// The message depends on the recovery type; any other type keeps the generic
				// ForgotPasswordTitle text.
				if(ApplicationItem.ApplicationInfo.ApplicationUserPasswordRecoveryType == ApplicationUserPasswordRecoveryType.EmailContainingLatestPassword){
					alert.Message = LocalizedStrings.Instance.GetString("ForgotPasswordTitleConfirmEmailEntry");
				} else if(ApplicationItem.ApplicationInfo.ApplicationUserPasswordRecoveryType == ApplicationUserPasswordRecoveryType.ChangePasswordViaEmail){
					alert.Message = LocalizedStrings.Instance.GetString("ForgotPasswordTitleChangePasswordViaEmail");
				}
				
				alert.Clicked += async (sender, e) => {
					
					int buttonIndex = (int) e.ButtonIndex;
					
					// Index 1 is the Ok button, added after Cancel.
					if(buttonIndex == 1){
						
						alert.DismissWithClickedButtonIndex(buttonIndex, false);
						
						// The progress alert is shown even when showLoadingIndicator is false,
						// just without the spinner.
						var progressIndicator = new UIAlertView ("", "\n", null,null, null);

						if(showLoadingIndicator){
							var indicator = new UIActivityIndicatorView();
							indicator.Frame = new CGRect(115, 50, 50, 50);
							indicator.ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.Gray;
							indicator.StartAnimating();
							progressIndicator.Add(indicator);
						}
							
						progressIndicator.Show();

						var success = await ServiceLocator.Get<IApplicationUserAccountService> ().ResetPasswordAsync(applicationUser.EmailAddress);

						progressIndicator.DismissWithClickedButtonIndex(0, true);
						
						UIAlertView alert2 = new UIAlertView ("", "", null, LocalizedStrings.Instance.GetString("Ok"));
						// Only a true result is followed by a message; a false one only closes the
						// progress alert.
						if(success){ //Only show this message if email was sent

							if(ApplicationItem.ApplicationInfo.ApplicationUserPasswordRecoveryType == ApplicationUserPasswordRecoveryType.EmailContainingLatestPassword){
								alert2.Message = LocalizedStrings.Instance.GetString("ForgotPasswordMessage");
							} else if(ApplicationItem.ApplicationInfo.ApplicationUserPasswordRecoveryType == ApplicationUserPasswordRecoveryType.ChangePasswordViaEmail){
								alert2.Message = LocalizedStrings.Instance.GetString("ForgotPasswordMessageChangePasswordViaEmial");
							}
							alert2.Clicked += (sender2, e2) => {
							alert2.DismissWithClickedButtonIndex(buttonIndex, false);
							};
							
							alert2.Show();
							
						}
						
					}
					
				};	
				
				alert.Show();
				
			} catch (Exception e) {
				Debug.Error ("{0}: {1}", "HandleForgotPasswordClicked", e.Message);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleRegisterButtonClicked (object sender, EventArgs e)
		{
			try {
				// The register page is the application item tagged RegisterPage. Without an
				// application or such an item, the tap does nothing.
				var nextPageItem = (ContextService.Context.GetApplicationOrNull ()?.Items ?? new List<ApplicationItem> ()).Find (item => item[TagList.Tag] == TagList.RegisterPage);
				if (nextPageItem == null)
					return;
				ShowChild (nextPageItem);
					
			} catch (Exception ex) {
				Debug.Error ("{0}: {1}", "HandleRegisterButtonClicked", ex.Message);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void DismissController ()
		{
	
			DismissControllerInternal ();

			#region Refresh List
			// When the page underneath is a settings screen, its list is reloaded so it reflects
			// the signed-in user.
			if((ApplicationItem.Parent?.Name ?? string.Empty).StartsWith(TagList.Settings, StringComparison.InvariantCultureIgnoreCase)){
				UIViewController controller = ApplicationContext.Navigation?.TopViewController;
				ISupportsRefresh listController = controller as ISupportsRefresh;		
				if(listController != null){
					listController.RefreshData();
				}
			}
			#endregion
		
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void DismissControllerInternal ()
		{
			// A screen in a navigation is taken off it (a presented one closes its presentation);
			// otherwise the controller dismisses itself.
			if (NavigationController != null) {
				UIManager.Pop (this);
				
			} else {
				DismissViewController (true, null);					
			}
		}
		#endregion		

		[MethodImpl (MethodImplOptions.NoInlining)]
		void InternalCreateProviderButton (ApplicationUserAccountLoginProvider provder, UIView buttonContainer, Action<DWButton> resultCallback)
		{
			// The id is lowercased before it is matched against the Constants ids. Each case gets
			// the button for its tag through IdentifierSubviews, with a factory for a new
			// DWButton, then sets its image and hands it back.
			switch (provder.Id.ToLower ()) {
			case Constants.LoginProviderIdFacebook:
				var facebookButton = buttonContainer.IdentifierSubviews (TagList.FaceBookLogin, () => {
					return new DWButton();
				});
				facebookButton.SetImage ("FacebookButton.png", UIControlState.Normal);
				resultCallback (facebookButton);
				break;
			case Constants.LoginProviderIdGoogle:
				var googleButton = buttonContainer.IdentifierSubviews (TagList.GooglePlusLogin, () => {
					return new DWButton();
				});
				googleButton.SetImage ("GooglePlusButton.png", UIControlState.Normal);
				resultCallback (googleButton);
				break;
			case Constants.LoginProviderIdMicrosoft:
				var microsoftButton = buttonContainer.IdentifierSubviews (TagList.MicrosoftLogin, () => {
					return new DWButton();
				});
				microsoftButton.SetImage ("MicrosoftButton.png", UIControlState.Normal);
				resultCallback (microsoftButton);
				break;
			}
		}
	}
}
