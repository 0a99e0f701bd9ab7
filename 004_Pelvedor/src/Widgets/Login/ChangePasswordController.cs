/*
 * Lets a signed-in user change their password. A tap on the change button asks for confirmation,
 * and only the confirming button calls the account service with the current and new password
 * texts. A successful result runs OnCompletedHandler; a refused one shows the service's failure
 * reason and then runs OnFailedHandler. Both handlers do nothing here and are virtual so
 * subclasses can react.
 */
using System;
using UIKit;
using CoreGraphics;
using ObjCRuntime;
using Foundation;

using Pelvedor.IoC;
using Pelvedor.Services;
using Pelvedor.Services.IOS;

using System.Runtime.CompilerServices;

namespace Pelvedor.Widgets.Login
{
  	[Widget ("__UserRegistrationChangePassword")]
	[PelvedorID("A35A3B15-A53D-487B-9D98-E39EF78B3415")]
	[WidgetLayout("Widgets/Login/ChangePasswordController.xml")]
	[Preserve(AllMembers=true)]
	class ChangePasswordController : WidgetBase
	{
		internal const string OnCompletedHandlerArgument = "OnCompletedHandler";
		internal const string OnFailedHandlerArgument = "OnFailedHandler";
		internal const string DescriptionProperty = "Description";
		
		DWTextField txtCurrentPassword;
		DWTextField txtNewPassword;
		DWTextField txtConfirmNewPassword;
		DWButton btnChangePassword;		
		DWLabel descriptionLabel;
		DWLabel headerLabel;
		
		#region Public Arguments
		
		protected virtual string DescriptionText
		{			
			[MethodImpl (MethodImplOptions.NoInlining)]
			set
			{
				// Text set before the label exists has no effect and is not kept.
				if(descriptionLabel != null){
					descriptionLabel.Text = value;
				}
			}
		}
		
		protected virtual Action OnCompletedHandler
		{			
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return () => {};
			}
		}
		
		protected virtual Action OnFailedHandler
		{
			[MethodImpl (MethodImplOptions.NoInlining)]
			get
			{
				return () => {};
			}
		}
		#endregion
	
		#region Setup Controls

		[MethodImpl (MethodImplOptions.NoInlining)]
		protected override void AMSetupControls ()
		{
			// The button is wired only when the layout supplied it, and the header label is kept
			// hidden.
			this.Title = ApplicationItem.Caption;
			if(btnChangePassword != null){
				btnChangePassword.OnClick += HandleChangePasswordButtonClicked;
			}
			if(headerLabel != null){
				headerLabel.Hidden=true;
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		void HandleChangePasswordButtonClicked (object sender, EventArgs e)
		{						
			try{

				UIAlertView alert = new UIAlertView (LocalizedStrings.Instance.GetString("ChangeUserPasswordTitle"), 
					LocalizedStrings.Instance.GetString("ChangeUserPasswordMessage"), 
				    null, 
				    LocalizedStrings.Instance.GetString("Cancel"),
				    LocalizedStrings.Instance.GetString("ChangePasswordButtonTitle")
				    );

				// This handler runs after the method has returned, so the outer try does not cover
				// it. The await and the result handling therefore have their own try.
				alert.Clicked += async (sender2, e2) => 
				{							
					int buttonIndex = (int) e2.ButtonIndex;
					
					// Index 0 is Cancel and index 1 is the confirming button given after it;
					// Cancel does nothing.
					if(buttonIndex == 1){
						try{
							// Both passwords are lowercased before they are sent.
							var result = await ServiceLocator.Get<IApplicationUserAccountService> ().ChangePasswordAsync(txtCurrentPassword.Text.ToLower(), txtNewPassword.Text.ToLower());

							if(result.Success){
								OnCompletedHandler();
							}else{

								UIAlertView failureAlert = new UIAlertView();
								
								// Only result.FailureReason is shown, with a plain "Ok" button.
								failureAlert.Message = result.FailureReason;
								failureAlert.AddButton ("Ok");
								failureAlert.Show();
								
								OnFailedHandler();
							}
						}
						catch(Exception exc){
							Debug.Error("{0}: {1}", "HandleChangePasswordButtonClicked", exc.Message);
						}
					}				                          
				};				
				
				alert.Show();

			}catch(Exception exc){
				Debug.Error("{0}: {1}", "HandleChangePasswordButtonClicked", exc.Message);
			}
		}
		#endregion
		[MethodImpl (MethodImplOptions.NoInlining)]
		public ChangePasswordController ():base(){}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal ChangePasswordController(bool enableScrollView)
		{

		}

		#region Constructors
		// We need to supply a .ctor that takes a IntPtr and forwards it to the base class, which will take care of
		// chaining the constructors so that the ObjC object is initialized correctly.
		[MethodImpl (MethodImplOptions.NoInlining)]
		protected ChangePasswordController (IntPtr ptr) : base (ptr)
		{
		}
		#endregion
	}
}
