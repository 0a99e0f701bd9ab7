/*
 * Sends a password-reset request for an entered email address. The tap handler first requires a
 * valid address, then asks No or Yes in an action sheet. Only Yes passes an ApplicationUser
 * holding that address to Environment.ForgotPasswordAsync.
 */
using System;
using System.Collections.Generic;
using System.Web;

using Foundation;
using ObjCRuntime;
using UIKit;
using CoreGraphics;

using Pelvedor.Widgets.DataList;
using Pelvedor.Services;
using Pelvedor.DataModel;
using Pelvedor.Services.IOS;

using System.Runtime.CompilerServices;

namespace Pelvedor.Widgets.Login
{
  	[Widget ("__UserRegistrationForgotPassword")]
	[PelvedorID("7E2CB463-2CC1-4A4D-B422-226D6BB52B7E")]
	[WidgetLayout ("Widgets/Login/ForgotPasswordTemplate.xml")]
	class ForgotPasswordController : WidgetBase
	{
		DWTextField txtEmailAddress;
		DWButton btnForgotPassword;

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override void AMSetupControls ()
		{
			this.Title = ApplicationItem.Caption;
			if(btnForgotPassword != null){
				// Wired only when the layout supplied the button.
				btnForgotPassword.Click += HandleForgotPasswordButtonClicked;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleForgotPasswordButtonClicked (object sender, EventArgs e)
		{
			try{

				// An empty or malformed address shows the missing-value alert and stops before any
				// sheet appears.
				if(txtEmailAddress.Text == string.Empty ||  !new ValidationService ().IsValidEmail(txtEmailAddress.Text))
				{
					UIAlertView alert = new UIAlertView (LocalizedStrings.Instance.GetString("MissingRequiredValuesAlert"), 
					                                     LocalizedStrings.Instance.GetString("InvalidUsernameMessage"), 
					                                     null, 
					                                     LocalizedStrings.Instance.GetString("Ok"));
					alert.Show();				
					return;
				}

				List<string> buttonNames = new List<string>();
				buttonNames.Add (LocalizedStrings.Instance.GetString("No"));
				buttonNames.Add (LocalizedStrings.Instance.GetString("Yes"));
				
				MGActionSheet actionAlert = new MGActionSheet (LocalizedStrings.Instance.GetString("ForgotPasswordTitle"),  
				                                           buttonNames,
				                                           false);

				// Compact login appearance replaces the sheet with one built with true as its
				// third argument. The button names and their order stay the same.
				if(ContextService.Context.DisplaySettings.LoginAppearance == LoginAppearance.Compact){
					
					actionAlert = new MGActionSheet (LocalizedStrings.Instance.GetString("ForgotPasswordTitle"),  
				                                           buttonNames,
				                                           true);

				}
			
				actionAlert.Clicked += async (sender2, e2) => 
				{								 								 
					// Index 1 is "Yes", the second name added; any other index does nothing here.
					int buttonIndex = e2.ActionIndex;
					
					if(buttonIndex == 1){
					actionAlert.DismissWithCancel(true);
					
					var applicationUser = new ApplicationUser {
							EmailAddress = txtEmailAddress.Text
						};
						
						try{
							// The result is not used. A throw from the request is logged here,
							// since the outer catch only covers building and showing the sheet.
							var result = await Environment.ForgotPasswordAsync(applicationUser, this.showLoadingIndicator);
						}
						catch(Exception exc2){
							Environment.LogError(logger, "HandleForgotPasswordButtonClicked", exc2.Message);
						}

					}
				};

				actionAlert.Show();
			}
			catch(Exception exc){
				Environment.LogError(logger, "HandleForgotPasswordButtonClicked", exc.Message);
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public ForgotPasswordController ()
		{
		}
	}
}
