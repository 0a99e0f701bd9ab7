/*
 * The second registration step, where the user enters the code that was mailed to them. Next sends
 * the code for confirmation. On success the user is signed in with the e-mail address and password
 * that the registration screen stored in ApplicationService.NewUser. A signed-in user raises the
 * user-updated event and the screen is dismissed; a modal dismissal then runs Action. Any failure
 * shows an alert and dismisses the screen without running Action.
 */
using System;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.Services;
using CoreGraphics;
using Foundation;
using Pelvedor.IoC;
using UIKit;

namespace Pelvedor.Widgets
{
	[WidgetLayout("Widgets/CustomerCard/CCRegistrationConfirmationControllerTemplate.xml")]
	class CCRegistrationConfirmationController : WidgetBase
	{
		#region Fields
		private UITextField txtConfirmationCode;
		private UIButton btnNext;
		private IApplicationService applicationService;
		private IApplicationSettingsService applicationSettingsService;
		#endregion

		/// <summary>
		/// Runs when the screen is dismissed after a confirmed registration signed the user in.
		/// </summary>
		internal EventHandler Action { get; set; }

		#region Constructors
		public CCRegistrationConfirmationController()
		{
			// Services are resolved in the constructor, so they are ready before any view callback
			// uses them.
			InitializeServices();
		}

		protected CCRegistrationConfirmationController(IntPtr ptr)
			: base(ptr)
		{

		}
		#endregion

		#region Base Overrides
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			BuildView();

			TrackEvent(EventNames.RegisterConfirm);
		}

		protected override void AMSetupControls()
		{
			this.txtConfirmationCode.Placeholder = PlaceHolderConfirmationCode;

            // The Cancel button appears only when the screen is shown modally.
            if (DismissModally)
            {
                this.NavigationItem.SetLeftBarButtonItem(new UIBarButtonItem(UIBarButtonSystemItem.Cancel, this.HandleCancelButtonClicked), false);
            }

			this.btnNext.TouchUpInside += HandleNextButtonClicked;			
		}

		private void BuildView()
		{
		}

		private void HandleCancelButtonClicked(object sender, EventArgs e)
		{
			Cancel();
		}

		private void HandleNextButtonClicked(object sender, EventArgs e)
		{
            // ProceedAsync is async void and not awaited, so the button can be tapped again while
            // a confirmation is still running.
            ProceedAsync(this.txtConfirmationCode.Text);
		}
		#endregion

		#region Properties
		protected string HeaderText
		{
			get
			{
				// The hint is the first four characters of the address, or fewer if it is shorter.
				// The domain is everything from the first "@" on, "@" included. An address with no
				// "@" makes IndexOf return -1, and Substring then throws.
				string input = ApplicationService.NewUser.Email;
				var domain = input.Substring(input.IndexOf("@"));
				var hint = new string(input.Take(4).ToArray());
				return string.Concat(string.Format(Context.CreateTextRule("AC_codeConfirmation"), hint, domain), "\n\n", DefaultHeaderText); 
			}
		}

		protected string DefaultHeaderText
		{
			get
			{
				return Context.CreateTextRule("AC_checkMailInbox");
			}
		}

		protected string PlaceHolderConfirmationCode
		{
			get
			{
				return Context.CreateTextRule("AC_confirmationCode");
			}
		}

		internal Action LoginCompleteHandler
		{
			// Setter only. Each assignment replaces Action with a wrapper that calls the given
			// callback and ignores the sender and arguments.
			set
			{ 
				Action =  (sender, e) => {
					value.Invoke();
				}; 
			}
		}
		#endregion

		#region Methods
		private void InitializeServices()
		{
			applicationService = ServiceLocator.Get<IApplicationService>();
			applicationSettingsService = ServiceLocator.Get<IApplicationSettingsService>();
		}

		private async void ProceedAsync(string confirmationCode)
		{
            // Only a confirmed code leads to sign-in; a rejected code tracks RegisterFailed.
            var completed = await applicationService.ConfirmRegisterNewUser(confirmationCode);

			if (completed)
			{
                // Signs in with the credentials entered on the registration screen.
                var currentUser = await applicationService.LoginExistingUser(ApplicationService.NewUser.Email, ApplicationService.NewUser.NewPassword);

                if (currentUser != null)
                {
                    TrackEvent(EventNames.RegisterSuccess);

                    // Raising the event lets subscribers, such as the card screen's user-update
                    // handler, reload their items for the signed-in user.
                    applicationService.RaiseApplicationUserDidUpdate();
                    this.DismissController(true);
                }
                else
                {
                    this.Alert (
                        Context.CreateTextRule ("AC_unableToConfirmRegisterTitle"),
                        Context.CreateTextRule ("AC_unableToConfirmRegisterMessage"),
                        () => this.DismissController (false)
                    );
                }
			}
			else
			{
				TrackEvent(EventNames.RegisterFailed);

				this.Alert(
					Context.CreateTextRule("AC_unableToConfirmRegisterTitle"),
					Context.CreateTextRule("AC_unableToConfirmRegisterMessage"),
					() => this.DismissController(false)
				);
			}
		}

		private void HandleConfirmationError(int statusCode, string title, string statusMessage)
		{
			const int STATUS_BAD_REQUEST = 400;

			UIAlertController alertController;

			// For status 400, the prompt to request a new code is appended to the message. "Yes"
			// asks for a new code for the stored e-mail; "No" only closes the alert.
			if (statusCode == STATUS_BAD_REQUEST)
				alertController = UIAlertController.Create(title, $"{statusMessage} {Context.CreateTextRule("RequestConfirmationCode")}", UIAlertControllerStyle.Alert);
			else
				alertController = UIAlertController.Create(title, statusMessage, UIAlertControllerStyle.Alert);		

			var yesAction = UIAlertAction.Create(Context.CreateTextRule("Yes"), UIAlertActionStyle.Default, (obj) => {
				ApplicationService.RequestConfirmationCode(ApplicationService.NewUser.Email);				
			});
			alertController.AddAction(yesAction);

			var noAction = UIAlertAction.Create(Context.CreateTextRule("No"), UIAlertActionStyle.Cancel, null);
			alertController.AddAction(noAction);

			// A modal screen is dismissed first, and the alert is presented in the dismissal's
			// completion.
			if (IsModal)
				this.DismissViewController(true, () => PresentViewController(alertController, true, null));
			else
				PresentViewController(alertController, true, null);
		}

		private void Cancel()
		{
			if (this.DismissModally)
				DismissController ();
			else
				PopController ();
		}

		/// <summary>
		/// Action runs only after a modal dismissal completes, and only when asked for. The pop
		/// path never runs it.
		/// </summary>
		private void DismissController(bool activateLoginCompleteHandler)
		{
            if (this.DismissModally)
            {
            	this.DismissViewController(true, () => {
					if (activateLoginCompleteHandler)
                		Action?.Invoke(this, EventArgs.Empty);
        		});
            }
            else
            {
				this.PopViewController(true);
            }
		}
		#endregion
	}
}
