/*
 * Shows the signed-in user's name, email and phone, with buttons to edit the profile or change the
 * password. ViewDidLoad sets the navigation buttons, copies services and registers for the
 * user-update notification, which CleanUp removes again. AMSetupControls looks up the labels and
 * buttons by tag and decides which buttons show. The labels are filled on setup and on each
 * appearance only when updateLabelValues is set, and by the notification handler whenever it runs.
 */
using System;

using Foundation;
using ObjCRuntime;
using UIKit;
using CoreGraphics;

using Pelvedor.Services;
using Pelvedor.Services.IOS;
using Pelvedor.Widgets.DataList;
using Pelvedor.DataModel;

using System.Runtime.CompilerServices;

namespace Pelvedor.Widgets.Login
{
	[Widget("UserProfile")]
	[WidgetLayout("Widgets/Login/UserProfileTemplate.xml")]
	class UserProfileController : WidgetBase
	{		
		DWLabel lblFullName;
		DWLabel lblEmail;
		DWLabel lblPhone;
		DWButton btnUpdateUserProfile;
		DWButton btnChangePassword;
		IApplicationService applicationService;
		IApplicationSettingsService applicationSettingsService;
		/// <summary>
		/// Gates the label filling in AMSetupControls and ViewWillAppear.
		/// </summary>
		bool updateLabelValues;
		
		#region Constructors
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public UserProfileController (IntPtr ptr)
			: base (ptr)
		{
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public UserProfileController ()
		{
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			
			// On a tablet, the custom bar buttons are set only when this controller is not first
			// in its navigation stack; on other devices they always are.
			if (AMContext.DeviceType != DeviceType.Tablet || (NavigationController != null && NavigationController.ViewControllers != null && NavigationController.ViewControllers.Length > 1)) {
				NavigationItem.LeftBarButtonItem = CustomBarButton (this.ApplicationItem.NavigationBar.LeftNavigationButton, NavigationBarLocation.Left, 0);
				NavigationItem.RightBarButtonItem = CustomBarButton (this.ApplicationItem.NavigationBar.RightNavigationButton, NavigationBarLocation.Right, 0);
			}
			
			InitializeServices ();
			
			WireCustomEvents();
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			
			SetCurrentActiveApplicationItem();
			
			// Requires a signed-in user here, while AMSetupControls fills the labels without that
			// check.
			if(ContextService.Context.ApplicationUser != null && updateLabelValues){
				lblFullName.Text = ApplicationUser.FullName;
				lblEmail.Text = ApplicationUser.EmailAddress;
				lblPhone.Text = ApplicationUser.PhoneNumber;
			}
		}
		#endregion
				
		#region Setup Controls
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal override void CleanUp ()
		{
			base.CleanUp ();
			// Removes the observer that WireCustomEvents added.
			UnwireCustomEvents();
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override void AMSetupControls ()
		{
			Title = ApplicationItem.Caption;
			
			// A null lookup result stays null through the cast, and the button checks below allow
			// for it.
			lblFullName = (DWLabel)currentView.FindViewByTag (TagList.LabelFullName);
			lblEmail = (DWLabel)currentView.FindViewByTag (TagList.LabelEmail);
			lblPhone = (DWLabel)currentView.FindViewByTag (TagList.LabelPhone);
			btnUpdateUserProfile = (DWButton)currentView.FindViewByTag (TagList.UpdateUserInformation);
			btnChangePassword = (DWButton)currentView.FindViewByTag (TagList.ChangePassword);
			
			if(updateLabelValues){
				lblFullName.Text = ApplicationUser.FullName;
				lblEmail.Text = ApplicationUser.EmailAddress;
				lblPhone.Text = ApplicationUser.PhoneNumber;
			}

			if(btnUpdateUserProfile != null){
				btnUpdateUserProfile.Click += HandleUpdateUserProfileButtonClicked;
			}
			
			// The change-password handler is attached only if the button is enabled at setup time.
			if(btnChangePassword != null && btnChangePassword.Enabled){
				btnChangePassword.Click += HandleChangePasswordButtonClicked;				
			}
			
			// With no user, both buttons are hidden. With a user, each button is hidden when the
			// current view's ReferenceKey equals that button's own target tag.
			if(ContextService.Context.ApplicationUser == null){
				if(btnUpdateUserProfile != null){
					btnUpdateUserProfile.Hidden = true;
				}
				if(btnChangePassword != null){
					btnChangePassword.Hidden = true;
				}
			}
			else{
				if(btnUpdateUserProfile != null){
					bool updateButtonAccessible = currentView.ReferenceKey == TagList.EditUserProfile;
					btnUpdateUserProfile.Hidden = updateButtonAccessible;
				}
				if(btnChangePassword != null){
					bool passwordButtonAccessible = currentView.ReferenceKey == TagList.ChangeUserPassword;
					btnChangePassword.Hidden = passwordButtonAccessible;
				}
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		async void HandleUpdateUserProfileButtonClicked (object sender, EventArgs e)
		{			
			try{
				// Navigation happens only when a user is signed in.
				if(ContextService.Context.ApplicationUser!=null){
					await AMSplitViewController.ShowViewController(currentView.ReferenceKey, TagList.ProfilePage);
				}
					
				
			}catch(Exception ex){
				Environment.LogError(logger, "HandleUpdateUserProfileButtonClicked", ex.Message);
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleChangePasswordButtonClicked (object sender, EventArgs e)
		{
			try{
				
				var changePasswordController = new ChangePasswordController();
				
				// A new ChangePasswordController is made on every tap.
				parentWindow.GotoToWidget(changePasswordController);
				
			}catch(Exception exc){
				Environment.LogError(logger, "HandleChangePassword", exc.Message);
			}
		}
		
		#endregion
		
		#region Handle Custom Events
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleApplicationUserDidUpdate (object sender, EventArgs e)
		{
			var applicationUser = ContextService.Context.ApplicationUser;
			
			// The null checks allow for a notification arriving before the labels were found.
			if(applicationUser != null){
				if(lblFullName != null){
					lblFullName.Text = applicationUser.FullName;
				}
				if(lblEmail != null){
					lblEmail.Text = applicationUser.EmailAddress;
				}
				if(lblPhone != null){
					lblPhone.Text = applicationUser.PhoneNumber;
				}
			}
			
			// These lines run unconditionally and set the labels again from the context's helper
			// values, replacing what the block above wrote.
			lblFullName.Text = ContextService.Context.ApplicationUserFullName();
			lblEmail.Text = ContextService.Context.ApplicationUserEmail();
			lblPhone.Text = ContextService.Context.ApplicationUserPhone();
		}
		#endregion
		
		#region Class Helper methods
				
		[MethodImpl (MethodImplOptions.NoInlining)]
		void InitializeServices ()
		{
			applicationService = ContextService.Context.ApplicationService;
			applicationSettingsService = ContextService.Context.Settings;
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void WireCustomEvents () {			
			// The notification reaches this controller through the Objective-C selector
			// "HandleApplicationUserDidUpdate:", not through a C# event.
			NSNotificationCenter.DefaultCenter.AddObserver(this, new Selector("HandleApplicationUserDidUpdate:"), new NSString(ApplicationContext.ApplicationUserDidUpdateNotification), null);
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		[System.Reflection.Obfuscation(Exclude=true)]
		internal static void PreInitializeWidget(ApplicationItem applicationItem){
			// For a signed-in user, every occurrence of LastParam is removed from LastTemplate.
			if(ContextService.Context.ApplicationUser != null){
				applicationItem.LastTemplate = applicationItem.LastTemplate.Replace (applicationItem.LastParam, "");
			}
			
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void UnwireCustomEvents () {
			NSNotificationCenter.DefaultCenter.RemoveObserver (this, new NSString (ApplicationContext.ApplicationUserDidUpdateNotification), null);
		}
		
		protected ApplicationUser ApplicationUser {
			[MethodImpl (MethodImplOptions.NoInlining)]
			get {
				// Null when no user is signed in.
				return ContextService.Context.ApplicationUser;
			}
		}
		#endregion
	}
}
