/*
 * Shows a loyalty card screen that changes with the current user's role: customer, employee or
 * manager. AMSetupControls creates the services, spinner, QR scanner, bar actions and a one-shot
 * timer, then wires events and looks up the rewards and administration items. ViewDidStart starts
 * the spinner and the timer; the timer's LoadViewPart2 builds the card view and updates the
 * buttons. For customers the scanner runs while the view is visible. A code of CRD- followed by
 * digits replaces the shown card and starts Refresh, which updates the user and the loyalty
 * programme through services. Role changes go through RefreshView(level, action), which sets the
 * user's level and shows the card only to customers.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.Shop.Services;
using Pelvedor.CSLA.DataModel;
using CoreGraphics;
using Foundation;
using Pelvedor.IoC;
using UIKit;
using Valvonix.Lib.Ui;

namespace Pelvedor.Widgets
{
	[Widget("KlantKaart")]
	[Preserve(AllMembers=true)]
	[WidgetLayout("Widgets/CustomerCard/CCCardControllerTemplate.xml")]
	class CCCardController : WidgetBase
	{
		#region Fields
		/// <summary>
		/// Built once in CreateView and released in CleanUp.
		/// </summary>
		private CCCardView cardView;
		private QRScannerView qrCodeScanner;
		private AMAction refreshBarButton;
		private AMAction switchRoleButton;
        private UIButton btnAdministration;
		private UIActivityIndicatorView waitingIndicator;
		/// <summary>
		/// Run once from ViewDidStart, so the second half of the setup happens after the first
		/// pass. Disposed in CleanUp.
		/// </summary>
		private PulseTimer loadViewPart2Timer;
		private bool didSetupView;
		private bool wasCustomer;
		/// <summary>
		/// Accepts input that begins with "CRD-" and one or more digits; group 1 holds the digits.
		/// For example, "CRD-12345" yields "12345". Text after the digits is allowed, because only
		/// the start is anchored.
		/// </summary>
		private static readonly Regex qrInputRegex = new Regex(@"^CRD-(\d+)");
        private ApplicationItem administrationApplicationItem;
        private ApplicationItem rewardsApplicationItem;
        private IApplicationService applicationService;
		private IApplicationSettingsService applicationSettingsService;
		private DWButton btnLoginOrRegister;
		private DWLinearLayout pnlPlaceholder;
		private DWFrameLayout pnlMainCard;
		private DWFrameLayout pnlCustomerCard;
		/// <summary>
		/// The card set by a scan. When not null, CustomerCard returns it instead of the user's
		/// e-mail.
		/// </summary>
		private string customerCard;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor used by the runtime.
		/// </summary>
		public CCCardController()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CCCardController"/> class.
		/// </summary>
		/// <param name="ptr">Native data pointer.</param>
		protected CCCardController(IntPtr ptr)
			: base(ptr)
		{
		}
		#endregion

		#region Base Overrides

		protected override void ViewDidStart()
		{			
			waitingIndicator.StartAnimating();
			// LoadViewPart2 stops the spinner again when it runs.
			loadViewPart2Timer.RunOnce();
		}

        protected override void AMSetupControls()
        {
            // The services, the spinner, the scanner, the bar actions and the timer that finishes
            // the setup are made here, before the events are wired to them.
            InitializeServices();
            waitingIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.Gray) { Center = View.Center, HidesWhenStopped = true };
            View.AddSubview(waitingIndicator);
            qrCodeScanner = new QRScannerView(new CGRect(0, View.Bounds.Height - 200, View.Bounds.Width, 200), (Action<string>)null);
            View.AddSubview(qrCodeScanner);
            switchRoleButton = new AMAction();
            refreshBarButton = new AMAction();
            loadViewPart2Timer = new PulseTimer(PulseTimerManager.Current, new PulseTimerManager.TimerInfo { Action = LoadViewPart2 });
            // Unwiring before wiring keeps handlers from being attached twice if setup runs more
            // than once.
            UnwireCustomEvents();
            WireCustomEvents();
            // Calling the handler directly fills the rewards and administration items for the
            // current role before any update event arrives.
            HandleApplicationUserDidUpdate(this, EventArgs.Empty);
        }

        private void CreateView()
        {
			// The card view is created only once. The binding's completion masks the bound view
			// with a 12-point rounded rect and reloads the card.
			if (cardView == null) {
				var roundrect = CardView.CreateDefaultRoundedRect(12);
				var layout = this.ParseLayout (LayoutName);
				var bindingService = new LayoutBindingService ();
				bindingService.ParentObject = CustomerCard;
				bindingService.SourceControl = this.pnlMainCard;
                bindingService.CompletedHander = (obj) => {
                    (obj as UIView).Layer.Mask = roundrect;
                    cardView.UpdateCustomerCard (CustomerCard); //Refresh details so that the loyalty levels and stamp count is correct.
                };
				cardView = new CCCardView() { Layouter = layout, LayoutBindingService = bindingService};
				cardView.SourceControl = this.pnlMainCard;
				// A non-customer gets the card view without a customer card loaded into it.
				if (ApplicationUser.IsCustomer ()) {
					cardView.UpdateCustomerCard (CustomerCard);
				}
                pnlMainCard.Hidden = false;
			}
        }

        private void HandleSwitchRole()
		{
			// The user picks a role from an alert only when the level counts as customer and also
			// as manager or employee. Otherwise SwitchRole moves an employee to manager and any
			// other level to employee.
			bool runMixed = IsCustomer && (IsManager || IsEmployee);
			if (!runMixed)
			{
				SwitchRole();
			}
			else
			{
				this.Alert(this.Context.CreateTextRule("SwitchRole"), this.Context.CreateTextRule("SwitchRoleMessage"), delegate { }, this.Context.CreateTextRule("Customer"), (index)=> { RefreshView(AccessMode.CUSTOMER, null); }, this.Context.CreateTextRule("Employee"), (index)=> { RefreshView(AccessMode.EMPLOYEE, null); }, this.Context.CreateTextRule("Manager"), (index)=> { RefreshView(AccessMode.MANAGER, null); });
			}
		}

		private void LoadViewPart2()
		{
			// Records the role that held when the card was first built.
			wasCustomer = IsCustomer;
			waitingIndicator.StopAnimating();
            CreateView();
			RefreshView();
		}

		/// <summary>
		/// async void, so callers do not wait for it. The loyalty programme is refreshed only after
		/// the user update succeeds, and only for customers.
		/// </summary>
		private async void Refresh()
		{
			if (IsCustomer)
			{
				waitingIndicator.StartAnimating();
                var success = await applicationService.UpdateRegisteredUser (ApplicationUser);
                if (success) {
                    //Update the Loyalty Programme and stamps
                    var refreshLoyaltyProgramme = ServiceLocator.Get<IRefreshLoyaltyProgramme> ();
                    await refreshLoyaltyProgramme.UpdateLoyaltyProgramme (ApplicationUser.ApplicationUserId, "LOYALTY_PROGRAMME_ID");
                }

				waitingIndicator.StopAnimating();
			}
		}

        private void HandleAdministrationButtonClicked( object sender, EventArgs e )
        {
            ShowAdministrationController();
        }

        private void HandleRewardsButtonClicked( object sender, EventArgs e )
        {
            // Refresh is not awaited, so the rewards screen opens while the update is still
            // running.
            Refresh();
            ShowRewardsController();
        }

		internal override void CleanUp ()
		{
			// Each part is checked because it may not have been created yet.
			if(loadViewPart2Timer != null)
				loadViewPart2Timer.Dispose ();

			if(cardView != null)
				cardView.CleanUp ();

            if (qrCodeScanner != null)
                qrCodeScanner.CleanUp();
			
			base.CleanUp ();
		}

		public override async void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear (animated);

            // The tracked view name follows IsCustomer, then IsManager, and is Employee for any
            // other user.
            if(ApplicationUser.IsCustomer())
            {
                TrackView("Customer");
            }
            else
            {
                if (ApplicationUser.IsManager())
                {
                    TrackView("Manager");
                }
                else
                {
                    TrackView("Employee");
                }
            }

            if (IsCustomer)
            {
                // The scanner runs only for customers and is stopped in ViewDidDisappear under the
                // same check.
                qrCodeScanner.StartScanner();
                //Do a once-off check if they've got a loyalty programme.

                ApplicationItem loyaltyTriggerAppItm = ApplicationItem.FindApplicationItem (this.ApplicationItem.Children, (item)=>string.Equals (item.Widget,"LoyaltySetup",StringComparison.InvariantCulture));
                // When a LoyaltySetup child exists, its setting is used to assign a loyalty
                // programme to the customer.
                if (loyaltyTriggerAppItm != null) {
                    Pelvedor.Widgets.LoyaltySetup loyaltySettingsService = loyaltyTriggerAppItm.GetSetting<Pelvedor.Widgets.LoyaltySetup> ();
                    LoyaltyProgrammeCache.Instance.AssignLoyaltyProgrammeToCustomer (this, loyaltySettingsService);
                }

                // Coupons: show entries (count) in the coupons label
                pnlMainCard.LayoutBindingService.View.MakeLabelFlash ("CouponsLabel", ApplicationUser.Coupons.Count.ToString(), false);
                // The coupon count has now been shown, so the dirty flag is cleared.
                ApplicationUser.CouponsAreDirty = false;
            }
            else
            {
                // A non-customer's current level is applied again, which keeps the card hidden.
                RefreshView (ApplicationUser.UserAccountLevel);
            }
        }

		public override void ViewDidDisappear(bool animated)
		{
			if (IsCustomer)
				qrCodeScanner.StopScanner();

			base.ViewDidDisappear(animated);
		}

		private void RefreshView()
		{
			// Role switching is enabled, and the login or register button hidden, exactly when the
			// user has an access token.
			switchRoleButton.Enabled = String.IsNullOrEmpty(ApplicationUser.UserAccessToken) == false;
			btnLoginOrRegister.Hidden = String.IsNullOrEmpty(ApplicationUser.UserAccessToken) == false;
		}
		#endregion

		/// <summary>
		/// The role of the user changes to the level; the screen then shows the card of that role and
		/// the action runs.
		/// </summary>
		private void RefreshView(string accountLevel, Action completed = null)
		{
			// The level is set first because IsCustomer reads it. The buttons are then updated,
			// and the action runs last.
			ApplicationUser.UserAccountLevel = accountLevel;
			pnlMainCard.Hidden = !IsCustomer;
			RefreshView();
			completed?.Invoke();
		}

		private const string LayoutName = "vertical padding:10,10,10,10 margins:0,0,0,0 height:200";

		/// <summary>
		/// The card shown: the number scanned last, else the signed-in user's card (asked for by the
		/// user's e-mail address); none for a guest.
		/// </summary>
		internal string CustomerCard
		{
			// A guest with no scan gets null. A logged-in user with no scan gets their e-mail
			// address.
			get { return customerCard ?? (ApplicationUser.IsLoggedIn ? ApplicationUser.Email : null); }
			set { customerCard = value; }
		}

		#region Properties
		protected ApplicationUser ApplicationUser
		{
			get{ return applicationService.CurrentUser; }
		}

		protected string RewardsButtonText
		{
			// Customers see "Rewards"; every other role sees "Claim Reward".
			get{ return IsCustomer ? "Rewards" : "Claim Reward"; }
		}

		protected bool IsEmployee 
		{
			get{ return ApplicationUser.UserAccountLevel == AccessMode.EMPLOYEE; }
		}

		protected bool IsManager 
		{
			get{ return ApplicationUser.UserAccountLevel == AccessMode.MANAGER; }
		}

		protected bool IsCustomer 
		{
			get{ return ApplicationUser.UserAccountLevel == AccessMode.CUSTOMER; }
		}
		#endregion

		#region Custom Events

		private void HandleLoginOrRegisterButtonClicked (object sender, EventArgs e)
		{
			// The Login child is matched ignoring case and opened modally. When it is missing,
			// only a console line is written.
			var appItem = ApplicationItem.FindApplicationItem(this.ApplicationItem.Children,
				(item) => string.Equals(item.Widget, "Login", StringComparison.OrdinalIgnoreCase));

			if (appItem != null)
				appItem.InvokeAction(this, new AMActionInflatorArgs() { ActionName = "Modal" });
			else
				Console.WriteLine("No Login item available for this application.");
		}

		private void InitializeServices()
		{
			applicationService = Create<IApplicationService>();
			applicationSettingsService = Create<IApplicationSettingsService>();
		}

		private void HandleApplicationUserDidUpdate (object sender, EventArgs e)
		{
			if (ApplicationUser != null)
			{
                if (IsCustomer) {
    				// For customers, the rewards item is the one whose id equals this item's
    				// ActionTarget. The administration item is the rewards item's target. If no
    				// rewards item matches, reading its ActionTarget on the next line throws.
    				rewardsApplicationItem = ApplicationItem.FindApplicationItem(Context.Application.ApplicationItems, (item) => string.Equals(item.ApplicationItemId.ToString(), this.ApplicationItem.ActionTarget, StringComparison.OrdinalIgnoreCase));
    				administrationApplicationItem = ApplicationItem.FindApplicationItem(Context.Application.ApplicationItems, (item) => string.Equals(item.ApplicationItemId.ToString(), rewardsApplicationItem.ActionTarget, StringComparison.OrdinalIgnoreCase));
                } else {
                    // Other roles get only the rewards item; the administration item keeps
                    // whatever it held before.
                    rewardsApplicationItem = ApplicationItem.FindApplicationItem(Context.Application.ApplicationItems, (item) => string.Equals(item.ApplicationItemId.ToString(), this.ApplicationItem.ActionTarget, StringComparison.OrdinalIgnoreCase));
                }
			}
		}

		private void HandleScannerResult(string obj)
		{
			// see if we have a card id
			obj = obj.Trim();
			var match = qrInputRegex.Match(obj);
			if (match.Success)
			{
				// init the view service and add the card part to the view
				var value = match.Groups[1].Value;

				// overwrite current customer card
                cardView.UpdateCustomerCard(value);
				// The controller takes the card view's card, so CustomerCard reports the scanned
				// card from now on.
				this.CustomerCard = cardView.CustomerCard;
                //Refresh the latest info stamps.
                Refresh();
			}
			else
			{
				// Input that does not match shows a status message through the action service.
				this.WidgetService.ActionService.Invoke("ShowStatus:", "ParticipationNoValidCustomerCard", null);
			}
		}

        private void ShowAdministrationController()
        {
            // The item is looked up in HandleApplicationUserDidUpdate; without it an alert is
            // shown.
            if (administrationApplicationItem != null)
                administrationApplicationItem.InvokeAction(this);
            else
                this.Alert(this.Context.CreateTextRule("NoApplicationItemExistsWithWidgetTypeAdmin"));
        }

        private void ShowRewardsController()
        {
            if (rewardsApplicationItem != null)
            {
                PlaySystemSound();
                rewardsApplicationItem.InvokeAction(this);
            }
            else
                this.Alert(this.Context.CreateTextRule("NoApplicationItemExistsWithWidgetTypeCustomerRewards"));
        }

        /// <summary>
        /// An employee becomes a manager and is then shown the Login item, pushed modally on the
        /// main thread. Any other level becomes employee.
        /// </summary>
        private void SwitchRole()
		{
            if (IsEmployee)
            {
                RefreshView(AccessMode.MANAGER, () => 
                {
                    var currApp = applicationSettingsService.CurrentApplication;
                    var searchAppItm = ApplicationItem.FindApplicationItems(currApp.ApplicationItems,
                        item => 
                        {            
                            if (item.Widget == null)
                            {
                                return false;
                            }

                            // This comparison is ordinal and exact.
                            return string.Equals(item.Widget, "Login");
                        }
                    );

                    if (searchAppItm.Count() > 0)
                    {
                        InvokeOnMainThread(delegate {
                            searchAppItm.First().InvokeAction(this, new AMActionInflatorArgs() { ActionName = "PushModal" });
                        });
                    }
                });
            }
            else
            {
                RefreshView(AccessMode.EMPLOYEE, null);
            }
		}

		private void WireCustomEvents ()
		{
			// Each handler here except the refresh lambda is removed again in UnwireCustomEvents.
			this.switchRoleButton.AMTouchUpInside += HandleSwitchRole;
			this.refreshBarButton.AMTouchUpInside += () => Refresh ();
			this.qrCodeScanner.ResultHandler = HandleScannerResult;
			this.btnLoginOrRegister.TouchUpInside += HandleLoginOrRegisterButtonClicked;
			this.applicationService.ApplicationUserDidUpdate += HandleApplicationUserDidUpdate;
            btnAdministration.TouchUpInside += HandleAdministrationButtonClicked;
		}

		private void UnwireCustomEvents ()
		{
			this.switchRoleButton.AMTouchUpInside -= HandleSwitchRole;
			this.qrCodeScanner.ResultHandler = null;
			this.btnLoginOrRegister.TouchUpInside -= HandleLoginOrRegisterButtonClicked;
			this.applicationService.ApplicationUserDidUpdate -= HandleApplicationUserDidUpdate;
            this.btnAdministration.TouchUpInside -= HandleAdministrationButtonClicked;
		}

        /// <summary>
        /// StartNew defers the work so that other tasks run first. It then returns to the main
        /// thread to lay out the card part, with CustomerCard as its data.
        /// </summary>
        private void BuildView ()
		{
			this.didSetupView = true;

			// let the others react, otherwise the animation will be choppy
			Task.Factory.StartNew(() => 
			{
				this.InvokeOnMainThread(delegate 
				{
					// init the view service and add the card part to the view
					var viewService = Create<ViewService>();
					viewService.WidgetView = this.NativeView;
					viewService.WidgetViewController = this;

					var cardPart = Create<IViewPartFactoryService>(CCCardView.WidgetTypeName);
					cardPart.SourceControl = this.pnlMainCard;
					cardPart.Data = this.CustomerCard;
					cardPart.ServiceLocator = WidgetService;
					viewService.ApplyLayout(pnlCustomerCard.Layout, cardPart);
				});
			});
		}

		private void PlaySystemSound()
		{
		}
		#endregion
	}
}
