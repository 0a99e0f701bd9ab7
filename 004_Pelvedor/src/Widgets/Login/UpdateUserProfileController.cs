/*
 * Edits the signed-in user's full name, email and phone and saves them through the application
 * service. With a user signed in, the three fields get return-key chaining and live validation
 * marks; the save button is wired either way. Saving builds a new ApplicationUser from the field
 * texts, awaits the service, and then shows a success or failure alert.
 */
using System;
using UIKit;
using CoreGraphics;

using Pelvedor.Services;
using Pelvedor.Services.IOS;
using Pelvedor.DataModel;

using System.Runtime.CompilerServices;

namespace Pelvedor.Widgets.Login
{
  	[Widget ("UpdateUserProfile")]	
	[WidgetLayout ("Widgets/Login/UpdateUserProfileTemplate.xml")]
	class UpdateUserProfileController : WidgetBase
	{		
		DWTextField txtFullName;
		DWTextField txtEmail;
		DWTextField txtPhone;
		DWButton btnSave;		
		IApplicationService applicationService;
		IApplicationSettingsService applicationSettingsService;		
		
		#region Constructors and Destructors
		[MethodImpl (MethodImplOptions.NoInlining)]
		public UpdateUserProfileController ():base()
		{
		}
		#endregion
		
		#region Setup Controls
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override void AMSetupControls ()
		{	
			this.Title = ApplicationItem.Caption;
			
			// Without a signed-in user, the fields keep their layout defaults and get no handlers.
			if(ApplicationUser != null){
				SetupFullNameTextField();
				SetupEmailTextField();
				SetupPhoneTextField();
			}
			
			SetupSaveButton();
		}
		
		protected Pelvedor.DataModel.ApplicationUser ApplicationUser{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get{
				// Null when no user is signed in; AMSetupControls uses this to skip the field
				// handlers.
				return ContextService.Context.ApplicationUser;
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupFullNameTextField ()
		{
			if(txtFullName != null){
				// Return moves focus from name to email to phone, and on phone it only closes the
				// keyboard.
				txtFullName.ShouldReturn += (sender) => {					
					txtEmail.BecomeFirstResponder();					
					return true;
				};
				
				txtFullName.Changed += (sender, e) => {
					// Any non-empty name is valid, and the mark updates on every change.
					txtFullName.SetValidation(txtFullName.Text.Length > 0, LocalizedStrings.Instance.GetString("LoginInvalidFullName"));
				};
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupEmailTextField ()
		{
			if(txtEmail != null){
				txtEmail.ShouldReturn += (sender) => {					
					txtPhone.BecomeFirstResponder();
					return true;
				};
				
				txtEmail.Changed += (sender, e) => {
					// The email mark follows ValidationService.IsValidEmail on each change.
					bool validEmail = new ValidationService ().IsValidEmail(txtEmail.Text);
					txtEmail.SetValidation(validEmail, LocalizedStrings.Instance.GetString("EmailIsInvalid"));
				};
			}
		}
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupPhoneTextField ()
		{
			if(txtPhone != null){
				txtPhone.ShouldReturn += (sender) => {					
					txtPhone.ResignFirstResponder();					
					return true;
				};
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void SetupSaveButton ()
		{
			if(btnSave != null){
				btnSave.Click += HandleSaveButtonClicked;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		async void HandleSaveButtonClicked (object sender, EventArgs e)
		{				
			try{

				// Disabled while saving to block repeat submits; it is re-enabled on both result
				// paths and when an exception is thrown.
				btnSave.Enabled = false;
				
				// Only these three values are set on the new ApplicationUser passed to the
				// service.
				ApplicationUser applicationUser = new ApplicationUser {
					FullName = txtFullName.Text,
					PhoneNumber = txtPhone.Text,
					EmailAddress = txtEmail.Text
				};
				
				// Passes the active data strategy and the loading-indicator flag along with the
				// user.
				var result = await ContextService.Context.ApplicationService .CreateUpdateLocalApplicationUserAsync(GetActiveDataStrategy(), applicationUser, this.showLoadingIndicator);

				LocalizedStrings localizer = LocalizedStrings.Instance;
				if(result.Status == Environment.LoginResult.Success){
					btnSave.Enabled = true;
					UIAlertView alert = new UIAlertView(localizer.GetString("EditUserAlertTitle" ),
					                                    localizer.GetString("EditUserAlertSuccessMessage"),
					                                    null,
					                                    LocalizedStrings.Instance.GetString("Ok"));
					

					// After a success, closing the alert switches the split controller's detail if
					// there is a split controller. Otherwise it dismisses this modal from
					// parentWindow.
					alert.Clicked += (sender2, e2) => {						
						if(ContextService.Context.SplitController != null)
						{
							ContextService.Context.SplitController.SwitchDetailController();
						}else {
							DismissModal(parentWindow);
						}
					};
					alert.Show();
				}else{
					btnSave.Enabled = true;
					UIAlertView alert = new UIAlertView("", localizer.GetString("EditUserAlertFailureMessage"), null, localizer.GetString("Ok"));
					alert.Show();
				}
				
			}catch(Exception ex){
				// Any exception, including one from the service call, is logged and treated like a
				// failed save.
				Environment.LogError(logger, "HandleSaveButtonClicked", ex.Message);
				btnSave.Enabled = true;
				UIAlertView errorAlert = new UIAlertView("", LocalizedStrings.Instance.GetString("EditUserAlertFailureMessage"), null, LocalizedStrings.Instance.GetString("Ok"));
				errorAlert.Show();
			}
		}
		#endregion

		#region Class Helper Methods
		
		[MethodImpl (MethodImplOptions.NoInlining)]
		void InitializeServices ()
		{
			// Copies the context's application and settings services into the fields.
			applicationService = ContextService.Context.ApplicationService;
			applicationSettingsService = ContextService.Context.Settings;
		}
		#endregion
	}
}
