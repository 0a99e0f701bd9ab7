/*
 * The reward details screen: it shows one reward, with a Redeem button for customers and a Deduct
 * button for employees. UpdateFromApplicationItem stores the item, sets the current reward (which
 * toggles the buttons) and calls UpdateForm. UpdateForm builds the layout on the main thread and
 * loads data in a background task. A Redeem tap checks the cached points against the reward's cost
 * (RedeemCode). RedeemCampaign then posts RedeemReward to the portal: employees get a success
 * alert and are navigated back, and customers go on to the QR screen or to the camera. Next and
 * Previous walk the item's siblings, and CleanUp schedules a later refresh of the customer data.
 */
using System;
using Environment;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Foundation;
using UIKit;
using CoreGraphics;
using System.Collections;
using System.Drawing;
using System.Threading.Tasks;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Controller showing the details of a reward.
	/// </summary>
	internal class CCRewardDetailsController : WidgetBase,IAMNextPrevious,IAMUpdateable
	{
		/// <summary>
		/// Vertical block of name, email, value and the Deduct button; rebuilt by
		/// CreateUserInfoView.
		/// </summary>
		private UIView rewardInfoView;
		private DWButton btnDeduct;
		private DWButton btnRedeem;
		private DWLabel lblFullName;
		private DWLabel lblEmail;
		private DWLabel lblValue;
		private DWLinearLayout linContent;
		#region Constants
		/// <summary>
		/// Fallback detail template used when no "InternalRewardDetails" item exists; {0} is the
		/// name text, {1} and {3} the redeem and deduct texts, {2} and {4} the light layout weight.
		/// </summary>
		static readonly string DefaultDetailTemplateCustomer=XMLExtensions.GetCoiXml(@"
			<p id='main' flex-direction='row' justify-content='center' align-items='center'
							border-bottom-width='1' border-bottom-color='#d8d8d8'
							border-top-width='1' border-top-color='#d8d8d8'
							margin='20' padding-vertical='10' padding-horizontal='20' padding-right='15'>
				<lbl id='{0}'  font-size='15' number-of-lines='1' flex-grow='1' weight='2' margin='10' />
				<v id='vSeparator' />
				<btn id='{1}' title-font-size='17' title-color='#255d15' text-decoration='underline' 
							title-edge-insets='6, 6, 5, 5' weight='{2}' margin='8' />
				<v id='vSeparator1' />
				<btn id='{3}' title-font-size='17' title-color='#255d15' text-decoration='underline'
							title-edge-insets='6, 6, 5, 5' weight='{4}' margin='8' />
			</p>",AMCommunication.Resources.NameText,AMCommunication.Resources.CCRedeemText,
			(int)NativeStyleContext.DefaultValues.LayoutWeightLight,
			AMCommunication.Resources.CCDeductText,(int)NativeStyleContext.DefaultValues.LayoutWeightLight);
		#endregion

		#region services used
		IApplicationService applicationService;
		IApplicationSettingsService applicationSettingsService;
		IPelvedorUsageService usageService;
		#endregion

		#region Member variables
		private CMSListContent currentItem;
		private ReadOnlyCollection<CMSListContent> currentCollection;
		private LayoutTemplate detailLayout;
		/// <summary>
		/// Read from the cache on every access, so it follows sign-in changes.
		/// </summary>
		protected ApplicationUser ApplicationUser { get {
				return ApplicationCache.ApplicationUser;
			} }
		/// <summary>
		/// The item passed in; its UIParent's Children drive Next/Previous, and its
		/// UIParent.Content.Value is the amount subtracted in UpdateCustomerInfo.
		/// </summary>
		private ApplicationItem redeemApplicationItem;
		private string customerFullName;
		private string customerEmail;
		private int customerAccountValue;
		#endregion
		#region Base overrides
		/// <summary>
		/// Initializes a new instance of the <see cref="T:Pelvedor.Widgets.CCRewardDetailsController"/> class.
		/// </summary>
		public CCRewardDetailsController()
		{
			// The item's setter shows or hides the buttons, so they are made with the screen.
			CreateRedeemButton ();
			// CreateUserInfoView also creates btnDeduct, which the CurrentItem setter touches, so
			// both must exist before any item is set.
			CreateUserInfoView ();
		}

		public CCRewardDetailsController (IntPtr ptr) : base (ptr)
		{
		}

		#region IAMNextPrevious implementation
		System.Collections.IList IAMNextPrevious.CurrentCollection {
			get {
				return currentCollection;
			}
		}

		/// <summary>
		/// Setting the item shows Deduct only to employees and Redeem only to others, then
		/// announces the change to next/previous listeners.
		/// </summary>
		private CMSListContent CurrentItem {
			set {
				currentItem = value;
				btnDeduct.Hidden=!IsEmployee;
				btnRedeem.Hidden=IsEmployee;
				NotifyNextPreviousChange ();
			}
		}

		object IAMNextPrevious.CurrentItem{get{ return currentItem;}}

		/// <summary>
		/// Raised when the rewards to move through are known.
		/// </summary>
		public event EventHandler DidFinishFetchingItems;

		/// <summary>
		/// The screen shows the item (its reward) among its siblings.
		/// </summary>
		public void Initialize(ApplicationItem item)
		{
			// The event fires right after UpdateForm has started its background work, not after
			// that work ends.
			UpdateFromApplicationItem(item);
			DidFinishFetchingItems?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// The sibling items after and before the shown one; null at the ends.
		/// </summary>
		public ApplicationItem Next { get { return Sibling(1); } }

		public ApplicationItem Previous { get { return Sibling(-1); } }

		/// <summary>
		/// Example: with Children [A,B,C] and B shown, step 1 gives C and step -1 gives A; with C
		/// shown, step 1 reaches index 3, which is not below the count, so null. An item missing
		/// from the list (IndexOf -1) or with no parent also gives null.
		/// </summary>
		ApplicationItem Sibling(int step)
		{
			var items = redeemApplicationItem?.UIParent?.Children;
			var at = items == null ? -1 : items.IndexOf(redeemApplicationItem);
			return at < 0 || at + step < 0 || at + step >= items.Count ? null : items[at + step];
		}

		/// <summary>
		/// The shown reward is redeemed at the portal for the signed-in customer's card (RedeemReward); true
		/// when the portal took it (enough points and stock).
		/// </summary>
		bool HandleRedeemCampaignParameters()
		{
			// The card is found by the signed-in user's email; when not signed in or no card
			// loads, an empty CardId is sent.
			var card = ApplicationUser.IsLoggedIn ? CCCardView.LoadCard(ApplicationUser.Email)?.CardId : null;
			// Form-encoded body with the card id and the reward's "ID" value, both URL-escaped.
			var call = new ExternalWebCall(LaunchHelper.PortalUrl + "RedeemReward", Pelvedor.Environment.DataProviderMethod.POST) {
				Body = "CardId=" + Uri.EscapeDataString(card ?? string.Empty) + "&CampaignId=" + Uri.EscapeDataString(Convert.ToString(currentItem["ID"]) ?? string.Empty)
			};
			// The web call blocks until the portal answers.
			var result = Pelvedor.IoC.ServiceLocator.Get<IWebWorkerService>().Execute(call);
			// Any non-200 answer shows the portal's text on the main thread; only 200 counts as
			// success.
			if (result.StatusCode != 200)
				InvokeOnMainThread(() => ShowMessage(AMCommunication.Resources.CCRedeemCampaignTitle, result.Result));
			return result.StatusCode == 200;
		}
		#endregion
		/// <summary>
		/// Updates from the call parameters.
		/// </summary>
		/// <param name="newItem">New item.</param>
		public void UpdateFromApplicationItem(ApplicationItem newItem)
		{
			// Services are fetched again on every update.
			InitializeServices();
			redeemApplicationItem=newItem;
			CurrentItem=(newItem.Source);
			// The parent's CMS children become the collection exposed to next/previous navigation.
			currentCollection=(newItem.UIParent.Source).CMSChildObjects;
			SetTitle(newItem.DisplayName);
			UpdateForm();
		}
		protected bool IsEmployee{get{return ApplicationUser!=null&&ApplicationUser.Type==ApplicationUser.UserType.Employee;} }
		internal string CustomerFullName {
			set {
				customerFullName=value;
				lblFullName.Text=value;
			}
		}
		internal string CustomerEmail {
			set {
				customerEmail=value;
				lblEmail.Text=value;
			}
		}

		/// <summary>
		/// Deduct is enabled when the account value reaches the reward cost; with a cost of "50",
		/// 50 enables and 49 disables, and an unparsable cost counts as 0.
		/// </summary>
		internal int CustomerAccountValue {
			set {
				customerAccountValue = value;
				lblValue.Text = value.ToString();
				if (IsEmployee)
				{
					var actualRewardPt = 0;
					int.TryParse(RedeemCode,out actualRewardPt);
					btnDeduct.Enabled = (value> actualRewardPt ||value == actualRewardPt);
				}
			}
		}

		/// <summary>
		/// The reward's cost in points, read from the item's dictionary under VariablesText and
		/// parsed as an int by the callers.
		/// </summary>
		internal string RedeemCode { get { return currentItem.CMSDictionary[VariablesText]; } }

		#endregion
		#region Service request methods
		void InitializeServices()
		{
			applicationSettingsService=GetService<IApplicationSettingsService>();
			applicationService=GetService<IApplicationService>();
			usageService=GetService<IPelvedorUsageService>();
		}

		/// <summary>
		/// The user info view is built here only when none exists yet, and the layout is then
		/// resized for the current frame.
		/// </summary>
		void GetCampaign()
		{
			if (rewardInfoView == null)
				CreateUserInfoView();
			// Re-runs the size handler with the frame's current size so the info view gets its
			// width constraints.
			HandleFrameLayoutSizeChanged(linFrameLayout.Size);
		}

		void RedeemCampaign()
		{
			// A missing ShowQRCode entry counts as "true"; Convert.ToBoolean throws
			// FormatException for any text other than true or false.
			var showQrCode=Convert.ToBoolean(currentItem.CMSDictionary.GetValueOrDefault(ShowQRCodeText) ?? "true");
			// For employees a refusal was already shown by HandleRedeemCampaignParameters, so only
			// success gets an alert here.
			if (IsEmployee) {
				var result=HandleRedeemCampaignParameters();
				InvokeOnMainThread (delegate {
					if(result){
						var alert=UIAlertController.Create(AMCommunication.Resources.Success,(AMCommunication.Resources.CCReducedPoints+RedeemCode),UIAlertControllerStyle.Alert);
						alert.AddAction(UIAlertAction.Create(AMCommunication.Resources.Ok,UIAlertActionStyle.Default,(sender) => {
							// Ok returns to the ImageBackgroundController if it is in the stack,
							// otherwise pops one screen.
							var controller=ParentController<NavigationBarController>();
							var rootController=controller.FindSubController<ImageBackgroundController>();
							if (rootController!=null)
								controller.NavigationController.PopToViewController(rootController,true);
							else
								controller.NavigationController.PopViewController(true);
						}));
						PresentViewController(alert,true,null);
					}
				});
			}else{
				// The customer's redemption is taken by the portal first; a refusal is shown there.
				if (!HandleRedeemCampaignParameters())
					return;
				// Contentful list rewards, or rewards with ShowQRCode false, go through a
				// confirmation alert to the camera; the others open the QR screen, whose button
				// callback goes to the camera.
				if (!showQrCode||currentItem.Source==CMSListContent.CMSType.ContentfulList)
					ShowRedeemController ();
				else
					ParentInNavigationController.PushController<CCRewardQRCodeController>(ctr=>{ctr.SelectedItem=currentItem;ctr.HandleButtonClick=InternalShowRedeemController;});
			}
		}

		void GetCustomerInfo()
		{
			// Runs on a background task from CleanUp; the main-thread update happens only when at
			// least one customer user exists.
			var usersForApp=applicationSettingsService.GetUsersForApplication(new []{ ApplicationUserBase<ApplicationUser>.CustomerRole},ApplicationCache.ApplicationEnvironment);
			if (usersForApp.Count!=0)
				InvokeOnMainThread (()=>UpdateCustomerInfo());
		}

		private void ShowRedeemController()
		{
			using (var alert=UIAlertController.Create(AMCommunication.Resources.CCRedeemCampaignTitle,AMCommunication.Resources.CCRedeemCampaignText,UIAlertControllerStyle.Alert)) {
				// Cancel only closes the alert; Ok opens the camera.
				alert.AddAction(UIAlertAction.Create(AMCommunication.Resources.Cancel,UIAlertActionStyle.Cancel,null));
				alert.AddAction(UIAlertAction.Create(AMCommunication.Resources.Ok,UIAlertActionStyle.Default,(sender) => {
					InternalShowRedeemController();
				}));
				PresentViewController(alert,true,null);
			}
		}

		private void InternalShowRedeemController()
		{
			// Camera starts at zoom 1 with flash off and a white background, focuses on tap, and
			// when zoom exceeds 3 sets it back by 0.5 (3.4 becomes 2.9).
			ParentControllerOfType<TabbarController>().PushCameraLayout(new CameraLayout{
				ZoomFactor=1,
				OnInitialize=t=>t.Device.SetFlash(false,true),
				OnTapToFocus=(c,p)=> { c.AutoFocus(p);},
				CameraBackgroundColor=UIColor.White,
				OnZoomChange=()=>A.Expr<CameraLayout>(l=>l.ZoomFactor.IsGreaterThan(3).Then(((double)l.ZoomFactor-.5).Set(l.ZoomFactor)))
			});
			var controller=ParentController<NavigationBarController>();
			var rootController=controller.FindSubController<CCDetailsController>();
			// The navigation stack is then popped back to CCDetailsController.
			controller.NavigationController.PopToViewController(rootController,true);
		}

		private void ShowMessage(string title,string message)
		{
			using (var alert=UIAlertController.Create(title,message,UIAlertControllerStyle.Alert)) {
				alert.AddAction(UIAlertAction.Create(AMCommunication.Resources.UnderstoodText,UIAlertActionStyle.Default,(obj)=>{}));
				PresentViewController(alert,true,null);
			}
		}

		private void UpdateCustomerInfo()
		{
			// Switches to the contacts tab and saves the campaign customer info locally before the
			// cached accounts are adjusted.
			ParentControllerOfType<TabbarController>().SetActivePage<CCContactsController>();
			ApplicationCache.Instance.SaveLocalCustomerInfo (ApplicationCache.CachedCampaignCustomerInfoStoreKey, ApplicationCache.CachedCampaignCustomerInfoCollectionKey);
			var usersForApp=applicationSettingsService.GetUsersForApplication(new []{ ApplicationUserBase<ApplicationUser>.CustomerRole},ApplicationCache.ApplicationEnvironment);
			// Only users with a nonzero authorization level and a pending RedeemReward update are
			// handled. The parent's Value is parsed as points and subtracted from the cached
			// TotalPoints (Value "30" takes 120 to 90; unparsable subtracts 0), then the pending
			// update is deleted.
			foreach (var app in usersForApp.Where(app=>app.AuthorizationLevel!=0))
			{
				if (app.IsCampaignAppItemUpdated(CMSListContent.CMSCampaignType.RedeemReward))
				{
					var actualRedeem=0;
					int.TryParse (redeemApplicationItem.UIParent.Content.Value,out actualRedeem);
					var parentApp=redeemApplicationItem.UIParent;
					ApplicationCache.Instance.UpdateCachedUserAccount(app.ApplicationUserId.ToString(),app.ApplicationUserId,(usr)=>usr.CustomerInfo.TotalPoints
						-=actualRedeem,parentApp.Content.Id.ToString(),
						parentApp.Content.CMSType,parentApp.Content.Source);
					applicationSettingsService.DeleteAppUpdate(app.ApplicationUserId,parentApp.Content.Id,parentApp.Content.Value,
						CMSListContent.CMSCampaignType.RedeemReward,ApplicationCache.ApplicationEnvironment);
				}
			}
			// A BalanceAccount notification is registered to invalidate both caches, then the
			// campaign manager runs its invalidation.
			ApplicationCache.Instance.RegisterCampaignForNotification (CMSListContent.CMSCampaignType.BalanceAccount, ()=>{
				applicationSettingsService.InvalidateClientEnvironmentCaches (ApplicationCache.ApplicationEnvironment);
				applicationService.InvalidateAllCaches(ApplicationCache.ApplicationEnvironment); 
			});
			ApplicationCache.Instance.CampaignManager.PerformInvalidation ();
		}
		#endregion

		#region AppItemInformation view
		/// <summary>
		/// Creates the layout.
		/// </summary>
		private void CreateLayout()
		{
			// The layout comes from the "InternalRewardDetails" item's detail XML or list template
			// when that item exists, otherwise from the default template.
			var detailsItem=ParentApplication.KnownItems.FirstOrDefault(itm=>itm.UILink=="InternalRewardDetails");
			if (detailsItem != null) {
				if (detailsItem.Content is DetailCMSListContent)
					detailLayout = XElement.Parse (((DetailCMSListContent)detailsItem.Content).XMLContent).ToLayout ();
				else if(detailsItem.Content is ListCMSListContent)
					detailLayout = XElement.Parse(((ListCMSListContent)detailsItem.Content).ItemListTemplate).ToLayout();
			}
			else
				detailLayout = XElement.Parse(DefaultDetailTemplateCustomer).ToLayout();
			// Layout fields resolve through currentItem, so the item must be set before
			// LoadContent; UpdateFromApplicationItem does that before UpdateForm.
			detailLayout.ResolveDataSource += (s) => currentItem.ResolveDataSource(s);
			var baseView=detailLayout.LoadContent ();
			// btnRedeem is replaced on every build; the labels and btnDeduct are replaced only for
			// non-employees, so employees keep the constructor's instances.
			CreateRedeemButton ();
			if (!IsEmployee)
				CreateUserInfoView ();
			var paddingView = new UIView { BackgroundColor=UIColor.Clear };
			// A spacer whose height follows its width at low priority.
			paddingView.CreateConstraints(paddingView.HeightAnchor.ConstraintEqualTo(paddingView.WidthAnchor).SetPriority((int)UILayoutPriority.DefaultLow));
			// Order matters: HandleFrameLayoutSizeChanged reads subview index 1 as the loaded base
			// content.
			this.linContent = new DWLinearLayout { Orientation = Orientation.Vertical, DoNotSetDefaultMargins=true,
				Subviews = new[]{ paddingView,baseView,rewardInfoView, btnRedeem, btnDeduct }.AssignTranslatesConstraints() };
			var constraints=new List<NSLayoutConstraint>();
			// The spacer is pinned to the top, and the content is kept square (height equals
			// width).
			if (paddingView != null)
				constraints.AddRange (new[]{ paddingView.TopAnchor.ConstraintEqualTo(linContent.TopAnchor),
					linContent.WidthAnchor.ConstraintEqualTo(NSLayoutRelation.Equal,0,NSLayoutAttribute.Height,IAConstraintType.Minimum),
					linContent.HeightAnchor.ConstraintEqualTo(linContent.WidthAnchor) });

			linContent.CreateConstraints (constraints.ToArray ());
			linFrameLayout.Subviews = new[]{ linContent }.AssignTranslatesConstraints ();
			// Each later resize of the frame re-runs the width logic.
			linFrameLayout.SizeChanged = HandleFrameLayoutSizeChanged;
		}

		void CreateRedeemButton()
		{
			btnRedeem = new DWButton ();
			btnRedeem.Font = NativeStyleContext.Current.DefaultFont;
			btnRedeem.SetTitleColor (NativeStyleContext.Current.DefaultColorText, UIControlState.Normal);
			btnRedeem.SetTitle (AMCommunication.Resources.CCRedeemText, UIControlState.Normal);
			btnRedeem.TouchUpInside += HandleRedeemButtonClicked;
		}

		/// <summary>
		/// The cost comes from RedeemCode (0 when unparsable) and is compared with the cached
		/// TotalPoints; 120 against 50 redeems, while 40 against 50 shows a message and the button
		/// stops taking touches until CreateLayout replaces it.
		/// </summary>
		private void HandleRedeemButtonClicked(object sender, EventArgs e)
		{
			var actualPoints = 0;
			int.TryParse(RedeemCode, out actualPoints);
			if (ApplicationCache.ApplicationUser.CustomerInfo != null)
			{
				var customerScore = ApplicationCache.ApplicationUser.CustomerInfo.TotalPoints;
				if (customerScore >= actualPoints)
				{
					RedeemCampaign();
				}
				else
				{
					btnRedeem.UserInteractionEnabled = false;
					ShowMessage(AMCommunication.Resources.CCInsufficientPointsTitle, AMCommunication.Resources.CCInsufficientPointsText);
				}
			}
			else
			{
				ShowMessage(AMCommunication.Resources.CCNoPointsTitle,AMCommunication.Resources.CCNoPointsText);
				btnRedeem.UserInteractionEnabled = false;
			}
		}

		void CreateUserInfoView()
		{
			// Centred labels; the email may wrap over several lines, while name and value stay on
			// one line.
			lblFullName=new DWLabel{ Font = NativeStyleContext.Current.DefaultFont, ContentHugging=UILayoutPriority.DefaultHigh,
				TextColor=NativeStyleContext.Current.DefaultColorText, TextAlignment=UITextAlignment.Center,
				Lines=1, AdjustsFontSizeToFitWidth=true};
			lblEmail=new DWLabel{ Font = NativeStyleContext.Current.DefaultFont, TextColor=NativeStyleContext.Current.DefaultColorText, 
				TextAlignment=UITextAlignment.Center, Lines=0};
			lblValue=new DWLabel{ Font = NativeStyleContext.Current.DefaultFont, TextColor=NativeStyleContext.Current.DefaultColorText, 
				TextAlignment=UITextAlignment.Center, Lines=1, AdjustsFontSizeToFitWidth=true, ContentHugging=UILayoutPriority.DefaultHigh};
			// Deduct starts hidden; the CurrentItem setter reveals it for employees.
			btnDeduct = new DWButton {Hidden=true};
			btnDeduct.SetTitle (AMCommunication.Resources.CCDeductText, UIControlState.Normal);
			btnDeduct.TouchUpInside += HandleDeductButtonClicked;
			rewardInfoView = new DWLinearLayout { Orientation = Orientation.Vertical, DoNotSetDefaultMargins=true,
				Subviews = new UIView[]{ lblFullName, lblEmail, lblValue, btnDeduct }.AssignTranslatesConstraints() };
		}

		private void HandleDeductButtonClicked(object sender, EventArgs e)
		{
			// Deduct goes straight to RedeemCampaign without the points check Redeem does.
			RedeemCampaign ();
		}
		#endregion
		void HandleFrameLayoutSizeChanged (AMSize newSize)
		{
			// The base content view is the first child of the placeholder at index 1; when it is
			// missing, only the sizes at the end are set.
			var svMain=((linContent.Subviews[1] as SubviewPlaceholder)?.Subviews[0] as BaseView);
			if (svMain != null && rewardInfoView != null && btnRedeem != null) {
				var constraints = new List<NSLayoutConstraint> ();
				var width = svMain.FrameSize.Width;
				// A zero width returns early, skipping the minimum and expand sizes as well.
				if (width == 0)
					return;
				// Example: content width 300 plus margins 10 and 10 gives 320, so the buttons get
				// a right inset of 300 and the info block a width of 280.
				width += linContent.DefaultMarginLeft + linContent.DefaultMarginRight;
				btnRedeem.CompoundEdgeInsets = new UIEdgeInsets (0, 0, 0, width - 20);
				btnDeduct.CompoundEdgeInsets = new UIEdgeInsets (0, 0, 0, width - 20);
				constraints.AddRange (new List<NSLayoutConstraint> {
					rewardInfoView.WidthAnchor.ConstraintEqualTo (width - 40),
					btnRedeem.WidthAnchor.ConstraintEqualTo (rewardInfoView.WidthAnchor), btnDeduct.WidthAnchor.ConstraintEqualTo (rewardInfoView.WidthAnchor)
				});
				// The base content is kept 40 points narrower than the frame.
				constraints.Add(svMain.WidthAnchor.ConstraintEqualTo(linFrameLayout.WidthAnchor,-40));
				rewardInfoView.CreateConstraintsWithIdentifier("RewardInfo",constraints.ToArray());
				rewardInfoView.UpdateConstraints();
			}
			linContentView.MinSize = new AMSize (10, 10);
			// The expand height is the smaller of the frame height minus 60 and the content height
			// plus 64; a 700-high frame with 500 of content gives min(640, 564) = 564.
			linContentView.ExpandSize = new AMSize(10,Math.Min(newSize.Height-60,linContent.IntrinsicContentSize.Height+64));
		}
		#region Overrides
		internal override void CleanUp()
		{
			// Employees refresh customer data at once on a background task. Others wait 90
			// seconds, then, if the app is active, fetch reward info only when this screen is not
			// the parent controller but tab 1's visible controller has this type; base.CleanUp
			// runs without waiting.
			if (IsEmployee )
			{
				Task.Factory.StartNew (state =>GetCustomerInfo(),TaskCreationOptions.LongRunning);
			}
			else
			{
				var act = GetType();
				Task.Factory.StartNew (state => Task.Delay((int)(TimeSpan.FromMinutes(1.5).TotalMilliseconds)).Wait(), TaskCreationOptions.LongRunning).
					ContinueWith(state =>
					{
						if (UIApplication.SharedApplication.ApplicationState == UIApplicationState.Active)
						{
							InvokeOnMainThread(() =>
							{
								if (!ParentController<AMBaseController>().GetType().Equals(act)
									&& ParentController<NavigationBarController>().ParentControllerOfType<TabbarController>().ActivePage<AMNavigationController>(tabIndex:1).VisibleViewController.GetType().FullName == act.FullName)
									ApplicationCache.Instance.FetchUserInfoAsync(AMCommunication.Resources.NoticeText,
										AMCommunication.Resources.NoticeFetchUserRewardInfo, true);
							});
						}
					});
			}
			base.CleanUp ();
		}
		#endregion
		#region UpdateForm
		/// <summary>
		/// Apply content updates on the corresponding view elements
		/// </summary>
		protected void UpdateForm()
		{
			// The data work runs off the main thread. Layout creation is marshalled to the main
			// thread first.
			new TaskFactory().StartNew(()=>
			{
				// InvokeOnMainThread waits for CreateLayout to finish, so detailLayout exists when
				// the lines below use it.
				InvokeOnMainThread(CreateLayout);
				ApplicationContext context=new ApplicationContext{ ActiveUser=ApplicationUser };
				// Employees run GetCampaign here on the background thread; others run it in the
				// continuation on the main thread.
				if (IsEmployee)
					GetCampaign ();
				// Menu items are checked against both buttons with the signed-in user as context
				// before the layout fields are filled.
				CheckAndLoadMenuItems (new NSObject[]{ btnDeduct, btnRedeem }, context);
				detailLayout.UpdateElementsFromDataSource (context);
			}).ContinueWith((state)=>
			{
				// Marshalled to the main thread, after the layout was created.
				InvokeOnMainThread(()=>{ if(!IsEmployee)GetCampaign(); });
			});
		}
		/// <summary>
		/// Trigger UpdateForm plus indicates that a data reload might be required
		/// </summary>
		protected void UpdateFormInternal(bool force=false)
		{
			UpdateForm();
		}
		#endregion
	}
}
