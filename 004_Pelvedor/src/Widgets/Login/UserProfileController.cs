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
			
			// On phones, or on tablets when this is not the navigation root, the configured bar
			// buttons replace the defaults.
			if (AMContext.DeviceType != DeviceType.Tablet || (NavigationController != null && NavigationController.ViewControllers != null && NavigationController.ViewControllers.Length > 1)) {
				NavigationItem.LeftBarButtonItem = CustomBarButton (this.applicationItem.NavigationBar.LeftNavigationButton, NavigationBarLocation.Left, 0);
				NavigationItem.RightBarButtonItem = CustomBarButton (this.applicationItem.NavigationBar.RightNavigationButton, NavigationBarLocation.Right, 0);
			}
			
			InitializeServices ();
			
			WireCustomEvents();
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			
			ApplicationItemWillBecomeVisible();
			
			// Labels are refreshed only when a user is signed in and the refresh flag is set.
			if(ApplicationContext.Instance.ApplicationUser != null && updateLabelValues){
				lblFullName.Text = ApplicationUser.FullName;
				lblEmail.Text = ApplicationUser.Email;
				lblPhone.Text = ApplicationUser.Mobile;
			}
		}
		#endregion
				
		#region Setup Controls
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		internal override void CleanUp ()
		{
			base.CleanUp ();
			UnwireCustomEvents();
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override void AMSetupControls ()
		{
			TitleText = applicationItem.NavigationTitle;
			
			lblFullName = (DWLabel)currentView.FindViewByTag (TagList.LabelFullName);
			lblEmail = (DWLabel)currentView.FindViewByTag (TagList.LabelEmail);
			lblPhone = (DWLabel)currentView.FindViewByTag (TagList.LabelPhone);
			btnUpdateUserProfile = (DWButton)currentView.FindViewByTag (TagList.UpdateUserInformation);
			btnChangePassword = (DWButton)currentView.FindViewByTag (TagList.ChangePassword);
			
			// No null check on the user or the labels here, so this assumes a signed-in user and a
			// layout with all three labels.
			if(updateLabelValues){
				lblFullName.Text = ApplicationUser.FullName;
				lblEmail.Text = ApplicationUser.Email;
				lblPhone.Text = ApplicationUser.Mobile;
			}

			if(btnUpdateUserProfile != null){
				btnUpdateUserProfile.Click += HandleUpdateUserProfileButtonClicked;
			}
			
			// A button disabled in the layout gets no click handler at all.
			if(btnChangePassword != null && btnChangePassword.Enabled){
				btnChangePassword.Click += HandleChangePasswordButtonClicked;				
			}
			
			if(ApplicationContext.Instance.ApplicationUser == null){
				if(btnUpdateUserProfile != null){
					btnUpdateUserProfile.Hidden = true;
				}
				if(btnChangePassword != null){
					btnChangePassword.Hidden = true;
				}
			}
			else{
				if(btnUpdateUserProfile != null){
					// The button that leads to the current screen is hidden, so a screen never
					// links to itself.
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
				// Navigation happens only when no user is signed in.
				if(ApplicationContext.Instance.ApplicationUser==null){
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
				
				parentWindow.GotoToWidget(changePasswordController);
				
			}catch(Exception exc){
				Environment.LogError(logger, "HandleChangePassword", exc.Message);
			}
		}
		
		#endregion
		
		#region Handle Custom Events
		
		/// <summary>
		/// Called through the notification selector, so the name must stay
		/// "HandleApplicationUserDidUpdate:" compatible.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleApplicationUserDidUpdate (object sender, EventArgs e)
		{
			var applicationUser = ApplicationContext.Instance.ApplicationUser;
			
			if(applicationUser != null){
				if(lblFullName != null){
					lblFullName.Text = applicationUser.FullName;
				}
				if(lblEmail != null){
					lblEmail.Text = applicationUser.Email;
				}
				if(lblPhone != null){
					lblPhone.Text = applicationUser.Mobile;
				}
			}
			
			// These calls overwrite the values just set and run even without a user, without null
			// checks on the labels.
			lblFullName.Text = ApplicationContext.Instance.ApplicationUserFullName();
			lblEmail.Text = ApplicationContext.Instance.ApplicationUserEmail();
			lblPhone.Text = ApplicationContext.Instance.ApplicationUserPhone();
		}
		#endregion
		
		#region Class Helper methods
				
		[MethodImpl (MethodImplOptions.NoInlining)]
		void InitializeServices ()
		{
			applicationService = ActiveApplicationService;
			applicationSettingsService = ApplicationContext.Instance.ApplicationSettingsService;
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void WireCustomEvents () {			
			// Must be paired with UnwireCustomEvents in CleanUp; a left-over observer would call
			// into a disposed controller.
			NSNotificationCenter.DefaultCenter.AddObserver(this, new Selector("HandleApplicationUserDidUpdate:"), new NSString(ApplicationContext.ApplicationUserDidUpdateNotification), null);
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		[System.Reflection.Obfuscation(Exclude=true)]
		internal static void PreInitializeWidget(ApplicationItem applicationItem){
			// With a signed-in user, the last parameter is removed from the template before the
			// widget is built.
			if(ApplicationContext.Instance.ApplicationUser != null){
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
				return ApplicationContext.Instance.ApplicationUser;
			}
		}
		#endregion
	}
}
