/*
 * The first registration step: collects e-mail, full name, password and phone, and requires the
 * terms to be accepted. The entries are validated through ApplicationService and stored as
 * ApplicationService.NewUser. The child item whose controller is
 * CCRegistrationConfirmationController then opens. Tapping the terms label opens a terms screen
 * filled from the terms child item's rich text and heading. HandleRegistrationAlertButtonClicked
 * routes the user by the requested account type.
 */
using System;
using Pelvedor.Controls;
using Pelvedor.CSLA.DataModel;
using Pelvedor.DataModel;
using Pelvedor.Services;
using CoreGraphics;
using Foundation;
using Pelvedor.IoC;
using UIKit;

namespace Pelvedor.Widgets
{
    [WidgetLayout ("Widgets/CustomerCard/CCRegistrationControllerTemplate.xml")]
    class CCRegistrationController : WidgetBase
    {
        /// <summary>
        /// The placeholder texts are resolved from text rules in the constructor and applied to the
        /// fields in AMSetupControls.
        /// </summary>
        protected string PlaceHolderFullNameText;

        protected string PlaceHolderEmailText;

        protected string PlaceHolderPhoneText;

        protected string PlaceHolderPassword;

        protected string PlaceHolderTOCText;

        private DWSwitch chkTerms;

        private DWTextField txtUserEmail;

        private DWTextField txtUserFullName;

        private DWTextField txtPassword;

        private DWTextField txtUserPhone;

        private DWButton btnNext;

        private DWLabel lblTerms;

        /// <summary>
        /// Found among the children by controller type in AMSetupControls; null when no such child
        /// exists.
        /// </summary>
        private ApplicationItem completeRegistrationAppItem;

        private ApplicationItem termsAndConditionsAppItem;

        private ApplicationItem customerCardAppItem;

        private IApplicationSettingsService applicationSettingsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CCRegistrationController"/> class.
        /// </summary>
        public CCRegistrationController ()
        {
            // The texts are resolved here, before AMSetupControls reads them.
            InitializeServices ();
            PlaceHolderFullNameText = Context.CreateTextRule ("AC_fullName");
            PlaceHolderEmailText = Context.CreateTextRule ("AC_email");
            PlaceHolderPhoneText = Context.CreateTextRule ("AC_phone");
            PlaceHolderPassword = Context.CreateTextRule ("AC_password");
            // TermsAndConditions is a rule key, so the label shows the rule text for
            // "AC_TermsAndConditions".
            PlaceHolderTOCText = Context.CreateTextRule (TermsAndConditions);
        }

        /// <summary>
        /// Used internally by Xamarin to mark its Managed / Native boundary.
        /// </summary>
        /// <param name="ptr">Native data pointer.</param>
        protected CCRegistrationController (IntPtr ptr)
            : base (ptr)
        {

        }

        protected override void ViewDidStart ()
        {
            base.ViewDidStart ();
            TrackEvent (EventNames.RegisterUser);
        }

        private void HandleTermsLabelClicked (UITapGestureRecognizer obj)
        {
            // A label whose AccessibilityValue is "1" opens the terms; any other value is ignored.
            const string TERM_REQUESTED = "1";

            if (string.Equals (obj.View.AccessibilityValue, TERM_REQUESTED, StringComparison.InvariantCultureIgnoreCase))
            {
                ShowTermsAndConditions ();
            }
        }

        private void HandleCancelButtonClicked (object sender, EventArgs e)
        {
            Cancel ();
        }

        #region Properties

        protected string HeaderText
        {
            get { return this.Context.CreateTextRule ("AC_register_for_customer_card"); }
        }

        protected string RegisterButtonText
        {
            get { return Context.CreateTextRule ("AC_registerAccount"); }
        }

        protected string TermsAndConditions
        {
            get { return "AC_TermsAndConditions"; }
        }
        #endregion

        #region Custom Events

        protected override void AMSetupControls ()
        {
            // The registration's next steps are the item's children: the confirmation of the mailed code and the terms.
            completeRegistrationAppItem = ApplicationItem.FindApplicationItem (ApplicationItem.Children, (item) => item.ControllerType == typeof (CCRegistrationConfirmationController));
            termsAndConditionsAppItem = ApplicationItem.FindApplicationItem (ApplicationItem.Children, (item) => item.ControllerType == typeof (CCTermsAndConditionsController));
            this.txtUserEmail.Placeholder = PlaceHolderEmailText;
            this.txtUserFullName.Placeholder = PlaceHolderFullNameText;
            this.txtPassword.Placeholder = PlaceHolderPassword;
            this.txtUserPhone.Placeholder = PlaceHolderPhoneText;
            this.lblTerms.Text = PlaceHolderTOCText;
            UpdateControls ();
            this.NavigationItem.SetLeftBarButtonItem (new UIBarButtonItem (UIBarButtonSystemItem.Cancel, this.HandleCancelButtonClicked), false);
            this.btnNext.TouchUpInside += HandleNextButtonClicked;
            this.lblTerms.PressedAction = HandleTermsLabelClicked;
        }

        private void HandleNextButtonClicked (object sender, EventArgs e)
        {
            // Resigning ends any editing before the field texts are read.
            this.txtUserEmail.ResignFirstResponder ();
            this.txtUserFullName.ResignFirstResponder ();
            this.txtUserPhone.ResignFirstResponder ();
            this.txtPassword.ResignFirstResponder ();

            var newUser = new ApplicationUser ();
            newUser.Email = this.txtUserEmail.Text;
            newUser.FullName = this.txtUserFullName.Text;
            newUser.NewPassword = this.txtPassword.Text;
            newUser.Phone = this.txtUserPhone.Text;

            // The terms are checked first. Validation runs only after they are accepted and
            // reports server errors through HandleRegistrationError.
            if (chkTerms.On == false)
            {
                this.Alert (
                    Context.CreateTextRule ("AC_unableToRegister"),
                    Context.CreateTextRule ("AC_termsAndConditionsNotAccepted")
                );	
            }
            else if (!ApplicationService.ValidateRegisterInfo (newUser, HandleRegistrationError))
            {
                TrackException (HandleRegistrationError);

                this.Alert (
                    Context.CreateTextRule ("AC_invalidInformation"),
                    Context.CreateTextRule ("AC_invalidInformationMessage")
                );	
            }
            else
            {
                // NewUser is stored only after both checks pass. The confirmation screen reads the
                // e-mail and password from it.
                ApplicationService.NewUser = newUser;

                if (completeRegistrationAppItem != null)
                {
                    completeRegistrationAppItem.InvokeAction (this);
                }
                else
                {
                    // Without a confirmation item, closing the alert pops this screen.
                    Alert (
                        Context.CreateTextRule ("ohnoez"),
                        Context.CreateTextRule ("NoApplicationItemExistsWithWidgetTypeCompleteRegistration"),
                        () => { PopController (); });
                }
            }
        }

        private void HandleRegistrationError (int statusCode, string title, string statusMessage)
        {
            // The screen is popped when the alert closes.
            Alert (title, statusMessage, () => PopController ());
        }

        private void InitializeServices ()
        {
            applicationSettingsService = Create<IApplicationSettingsService> ();
        }
        #endregion

        #region Methods

        private void ShowTermsAndConditions ()
        {
            if (termsAndConditionsAppItem != null)
            {
                // A new terms controller shares this screen's WidgetService. Its content copies
                // the RichTextText and szHeadingText values of the terms item.
                var termController = ServiceLocator.Get<IUIService> ().CreateWidgetController<CCTermsAndConditionsController> ("Widgets/CustomerCard");
                termController.WidgetService = this.WidgetService;
                termController.SelectedItem = new CMSListContent { [RichTextText] = termsAndConditionsAppItem[RichTextText], [szHeadingText] = termsAndConditionsAppItem[szHeadingText] };
                PushController (termController);
            }
        }

        private void Cancel ()
        {
            if (this.DismissModally)
                DismissController ();
            else
                PopController ();
        }

        private void SetTermsText (string terms)
        {
            lblTerms.Text = terms;
        }

        private async void HandleRegistrationAlertButtonClicked (int buttonIndex)
        {
            // A customer account type, compared ignoring case, opens the card item directly.
            if (string.Equals (this.ApplicationService.NewUser.AccountType, AccessMode.CUSTOMER, StringComparison.CurrentCultureIgnoreCase))
            {
                customerCardAppItem.InvokeAction (this);
            }
            else
            {
                // For example, an empty AccessibleRoles makes hasRoleRestrictions false, so the
                // card item opens directly whatever the type.
                var hasRoleRestrictions = applicationSettingsService.CurrentApplication.AccessibleRoles.Length > 0;
                var roleIsAllowed = Array.IndexOf (applicationSettingsService.CurrentApplication.AccessibleRoles, this.ApplicationService.NewUser.AccountType) > -1;

                if (hasRoleRestrictions && !roleIsAllowed)
                {
                    bool success;

                    var tenantId = applicationSettingsService.CurrentApplication.TenantApplicationId;

                    // The request for the account type is sent for the application's tenant before
                    // the user is asked the question.
                    success = await ApplicationService.RequestInformationForAccountType (ApplicationService.NewUser.Email, ApplicationService.NewUser.AccountType, tenantId);

                    // Either answer dismisses the screen. "Yes" also opens the card item and sets
                    // the current user's level to customer.
                    this.Alert (Context.CreateTextRule ("AC_requestAccountTypeTitle"), Context.CreateTextRule ("AC_requestAccountTypeMessage_q"), null, Context.CreateTextRule ("AC_No"), (index) =>
                    {
                        DismissController ();
                    }, Context.CreateTextRule ("AC_Yes"), (index) =>
                    {
                        DismissController ();
                        customerCardAppItem.InvokeAction (this);
                        //chnge back to desired role.
                        ApplicationService.CurrentUser.UserAccountLevel = AccessMode.CUSTOMER;
                    });
                }
                else
                {
                    customerCardAppItem.InvokeAction (this);
                }
            }
        }

        #endregion
    }
}
