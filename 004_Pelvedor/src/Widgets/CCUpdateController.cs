/*
 * An employee screen for one customer: it changes the customer's points, authorization level,
 * history and contact. ViewDidLoad builds the buttons, a point picker bounded by MaxRewardedPoints
 * and a spinner. UpdateFromApplicationItem picks the customer and fills the labels through setters
 * that also reset the stepper. The confirm action sheet asks for secondary authentication, then
 * runs SubtractPoint on a background task; it posts UpdatePoints to the portal and shows the
 * returned balance or the portal's message. The level sheet offers levels below the employee's own
 * and a self check-in, and CleanUp schedules a user-info refresh after 90 seconds.
 */
using System;
using Pelvedor.DataModel;
using Pelvedor.Services;
using System.Collections.Generic;
using System.Linq;
using Environment;
using Foundation;
using System.Drawing;
using UIKit;
using System.Threading.Tasks;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Controller for updating reward points or deduct points
	/// </summary>
	internal class CCUpdateController : WidgetBase
	{
		#region Constants
		private const double AnimationDuration = 0.25;
		#endregion
		private DWSpinner stepper;
		private UIButton btnRedeem,btnConfirm,btnChangeAuthorizationLevel,btnPushMessage;
		private DWLabel lblFullName,lblEmail,lblAuth,lblValue;
		private DWLinearLayout linContent,linStepper;
		private DWPickerWheel<int> picker;
		/// <summary>
		/// Highest stepper value seen; reset to 0 by the UserEmail and AuthorizationLevel setters
		/// and set to the stepper value on self check-in.
		/// </summary>
		private int oldLevel;
		private DWLinearLayout linButtons;
		private UIButton btnHistory;
		/// <summary>
		/// Level number to display name; read by the AuthorizationLevel setter (throws
		/// KeyNotFoundException for an unknown level) and by the level sheet.
		/// </summary>
		private Dictionary<int, string> AuthorizationLevelDisplayNames;
		/// <summary>
		/// Created by ShowAccountHistory; while it exists the history sheet is offered and self
		/// check-in is not.
		/// </summary>
		private ApplicationItem accountHistoryChild;
		/// <summary>
		/// The shown customer's item, set by the ApplicationUserId setter.
		/// </summary>
		private ApplicationItem customerCardAppItem;
		private string userFullName;
		private string userEmail;
		private int accountValue;
		private int authorizationLevel;
		#region Base overrides
		/// <summary>
		/// Initializes a new instance of the <see cref="T:Pelvedor.Widgets.CCUpdateController"/> class.
		/// </summary>
		public CCUpdateController()
		{
		}


		public CCUpdateController (IntPtr ptr) : base (ptr)
		{
		}
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			Title = AMCommunication.Resources.UpdateViewTitle;
			// Starts hidden; its Selected state (Increment image) decides whether confirming
			// schedules the points change for non-opt-in levels.
			btnRedeem = new UIButton {	Layer = { BorderColor = UIColor.Black.CGColor, BorderWidth = 2f }, ContentEdgeInsets = new UIEdgeInsets (2, 5, 6, 5),
				Font = NativeStyleContext.Current.DefaultFont,
				HorizontalAlignment = UIControlContentHorizontalAlignment.Center, Hidden=true, ImageEdgeInsets=new UIEdgeInsets(2,15,2,0)
			};
			// Required hugging and compression resistance keep the button at its content width
			// horizontally.
			btnRedeem.SetContentHuggingPriority ((float)UILayoutPriority.Required, UILayoutConstraintAxis.Horizontal);
			btnRedeem.SetContentCompressionResistancePriority ((float)UILayoutPriority.Required, UILayoutConstraintAxis.Horizontal);
			btnRedeem.SetImage (Environment.Images.Decrement, UIControlState.Normal);
			btnRedeem.SetImage (Environment.Images.Increment, UIControlState.Selected);
			btnRedeem.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
			btnRedeem.TitleLabel.TextAlignment = UITextAlignment.Center;
			btnConfirm = new UIButton { Layer = { BorderColor = UIColor.Black.CGColor, BorderWidth = 2f },	ContentEdgeInsets = new UIEdgeInsets (2, 10, 6, 10),
				Font = NativeStyleContext.Current.DefaultFont,
				HorizontalAlignment = UIControlContentHorizontalAlignment.Center
			};
			btnConfirm.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
			btnConfirm.TitleLabel.TextAlignment = UITextAlignment.Center;
			btnPushMessage = new UIButton { Layer = { BorderColor = UIColor.Black.CGColor, BorderWidth = 2f }, ContentEdgeInsets = new UIEdgeInsets (2, 10, 6, 10),
				Font = NativeStyleContext.Current.DefaultFont, Hidden=true,
				HorizontalAlignment = UIControlContentHorizontalAlignment.Center
			};
			btnPushMessage.SetTitle (AMCommunication.Resources.SendPushMessageText, UIControlState.Normal);
			btnPushMessage.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
			btnPushMessage.TitleLabel.TextAlignment = UITextAlignment.Center;
			// Picker offers integers 0 to MaxRewardedPoints in steps of 1; the limit is read once,
			// here.
			picker = new DWPickerWheel<int> { DataSource = new IntDataSource { IncrementBy = 1, Minimum = 0, Maximum = MaxRewardedPoints } };
			var backView = new UIView { BackgroundColor = UIColor.Black.ColorWithAlpha(.2f) };
			picker.SetBackgroundView (backView);
			// Spinner starting at 0, with a low-priority zero-width constraint on btnRedeem.
			stepper = new DWSpinner (0, btnRedeem.WidthAnchor.ConstraintEqualTo(0).SetPriority((int)UILayoutPriority.DefaultLow));
			btnChangeAuthorizationLevel=new UIButton();
			btnChangeAuthorizationLevel.Font = NativeStyleContext.Current.DefaultFont;
			btnChangeAuthorizationLevel.SetTitleColor(NativeStyleContext.Current.DefaultColorText,UIControlState.Normal);
			btnChangeAuthorizationLevel.TouchUpInside+=HandleChangeAuthorizationLevelButtonClicked;
			btnHistory = new UIButton {
				Hidden=true, Layer = { BorderColor = UIColor.Black.CGColor, BorderWidth = 2f }, ContentEdgeInsets = new UIEdgeInsets (2, 5, 6, 5),
				Font = NativeStyleContext.Current.DefaultFont,
				HorizontalAlignment = UIControlContentHorizontalAlignment.Center,
			};
			btnHistory.SetContentHuggingPriority ((float)UILayoutPriority.Required, UILayoutConstraintAxis.Horizontal);
			btnHistory.SetContentCompressionResistancePriority ((float)UILayoutPriority.Required, UILayoutConstraintAxis.Horizontal);
			btnHistory.TouchUpInside+=HandleHistoryButtonClicked;
			btnHistory.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
			btnHistory.TitleLabel.TextAlignment = UITextAlignment.Center;
			linButtons=new DWLinearLayout{ Orientation=Orientation.Horizontal, Subviews=new [] {btnConfirm, btnHistory}.AssignTranslatesConstraints () };
		}

		private void HandleHistoryButtonClicked (object sender, EventArgs e)
		{
			// With a history item, a background task checks whether cache entries for this
			// location and user carry the user's id as QRCode, then builds the sheet on the main
			// thread.
			if (accountHistoryChild != null)
			{
				var actionSheet = UIAlertController.Create(null, null, UIAlertControllerStyle.ActionSheet);
				var currentUserId = ApplicationCache.ApplicationUser.ApplicationUserId;
				var cancel= UIAlertAction.Create(AMCommunication.Resources.Cancel, UIAlertActionStyle.Cancel, null);
				var service = GetService<IPelvedorContentService>();
				Task.Factory.StartNew(() =>
				{
					var isEventsRegistered =
						service.CheckCacheExistenceForUserLocation(ApplicationCache.ApplicationEnvironment.LocationId, currentUserId)
						.Any(itm => itm.QRCode == currentUserId.ToString());
					InvokeOnMainThread(() =>
					{
						// Both save actions are destructive-styled when entries exist; they then
						// remove the keys, otherwise register them (all locations passes true).
						var saveLocal = UIAlertAction.Create(String.Format(AMCommunication.Resources.LocalSaveLocationSpecific, ApplicationCache.ApplicationLocation.Name), isEventsRegistered ? UIAlertActionStyle.Destructive : UIAlertActionStyle.Default, (obj) =>
						{
							if (isEventsRegistered)
								UpdateValues(key => service.RemoveKeysFromCacheDependency(key));
							else
                            UpdateValues(key => service.RegisterKeysForCacheDependency(key));
						});
						var saveAll = UIAlertAction.Create(AMCommunication.Resources.LocalSaveAllLocation, isEventsRegistered ? UIAlertActionStyle.Destructive : UIAlertActionStyle.Default, (obj) =>
						{
							if (isEventsRegistered)
								UpdateValues(key => service.RemoveKeysFromCacheDependency(key));
							else
								UpdateValues(key => service.RegisterKeysForCacheDependency(key, true));
						});
						actionSheet.AddAction(cancel);
						actionSheet.AddAction(saveLocal);
						actionSheet.AddAction(saveAll);
						// On iPad the sheet anchors to the right bar button.
						if (actionSheet.PopoverPresentationController != null)
							actionSheet.PopoverPresentationController.BarButtonItem = NavigationItem.RightBarButtonItem;
						PresentViewController(actionSheet, true, null);
					});
				}, TaskCreationOptions.LongRunning);
			}
			// The email sheet is prepared on every tap: subject "#<amount> - <name>", body with
			// #cc_type# and #s_amount# replaced, addressed to the customer and the signed-in user.
			using (var controller=GetEmailActionSheetController($"#{stepper.Text} - {userFullName}",
				AMCommunication.Resources.CCTransactionDetails.Replace("#cc_type#",btnChangeAuthorizationLevel.Title(UIControlState.Normal)).Replace("#s_amount#",stepper.Text),
				new[]{customerCardAppItem.ApplicationUserId.GetValueOrDefault(),ApplicationCache.ApplicationUser.ApplicationUserId}))
			{
				if (controller != null)
					NavigationItem.RightBarButtonItem.ShowInPopoverFromView(ParentController<NavigationBarController>().View, controller);
			}
            // Applies the action to the location id, then the user id.
            void UpdateValues(Action<string> action)
            {
                action(ApplicationCache.ApplicationLocation.LocationId.ToString());
                action(ApplicationCache.ApplicationUser.ApplicationUserId.ToString());
            }
		}

		private void HandleChangeAuthorizationLevelButtonClicked (object sender, EventArgs e)
		{
			// One action per level with a nonzero key below the employee's own level; with keys 0
			// to 3 and an employee at 3, levels 1 and 2 are offered.
			var actionSheet = UIAlertController.Create (null, null, UIAlertControllerStyle.ActionSheet);
			var employeeHighestAuthLevel=ApplicationCache.ApplicationUser.AuthorizationLevel;
			var localizedAuthLevels=AuthorizationLevelDisplayNames.Where(ent =>employeeHighestAuthLevel>ent.Key && ent.Key!=0).ForEach(ent=>actionSheet.AddAction (
				UIAlertAction.Create(ent.Value,UIAlertActionStyle.Default, (obj) => {
						var authorizationLevel=ent.Key;	
						// Secondary authentication gets the level's name; a follow-up action is
						// passed only for levels above 10000, otherwise none.
						ParentController<AMMainController>().SecondaryAuthentication(ent.Value,authorizationLevel>10000?()=>{
							switch(authorizationLevel){
								case CustomerExpAuth.AuthorizationLevelEmployeeEntry:
									btnChangeAuthorizationLevel.SetTitle(AMCommunication.Resources.EmployeeText,UIControlState.Normal);
									btnChangeAuthorizationLevel.UserInteractionEnabled=true;
									// The second argument is the assignment's result, so the
									// stepper is enabled and true is passed in one step (false in
									// the self check-in below).
									LoadMenuItems(ApplicationCache.ApplicationStatus==ApplicationStatusType.Employee?Menus.Employee:Menus.Customer, 
										stepper.Enabled = true);
									if (ApplicationCache.ApplicationStatus == ApplicationStatusType.Employee)
										GetSelectedItem(cus => UpdateFromApplicationItem(cus, false));
									break;
								case UserAuth.AuthorizationLevelCustomerEntry:
									btnChangeAuthorizationLevel.SetTitle(this.AuthorizationLevelDisplayNames[UserAuth.AuthorizationLevelCustomerEntry],UIControlState.Normal);
									break;
							}
						}:default(Action)); 
					})));
			actionSheet.AddAction (UIAlertAction.Create (AMCommunication.Resources.Cancel, UIAlertActionStyle.Cancel, null));
			// Self check-in is offered only without a history item and when the offered levels
			// include the customer or employee entry level.
			var effectiveLevels=AuthorizationLevelDisplayNames.Where(ent => employeeHighestAuthLevel>ent.Key && ent.Key!=0).Select(ent=>ent.Key);
			if (accountHistoryChild == null && employeeHighestAuthLevel >= ApplicationCache.ApplicationUser.AuthorizationLevel &&
				((effectiveLevels.Contains (UserAuth.AuthorizationLevelCustomerEntry))||(effectiveLevels.Contains(CustomerExpAuth.AuthorizationLevelEmployeeEntry))))
				actionSheet.AddAction (UIAlertAction.Create (AMCommunication.Resources.CCSelfCheckIn, UIAlertActionStyle.Destructive, (result) => {
					using (var alert = UIAlertController.Create (AMCommunication.Resources.NoticeText, AMCommunication.Resources.CCSelfRewardConfirmationText, UIAlertControllerStyle.Alert)) {
						alert.AddAction(UIAlertAction.Create(AMCommunication.Resources.No,UIAlertActionStyle.Cancel,null));
						alert.AddAction (UIAlertAction.Create (AMCommunication.Resources.Agree, UIAlertActionStyle.Default, (obj) => {
							// Self check-in records the stepper value, locks the level button,
							// unregisters notifications, switches to the customer menu with the
							// stepper disabled, turns push off and reloads the selected customer.
							btnChangeAuthorizationLevel.SetTitle(AMCommunication.Resources.CCSelfCheckIn,UIControlState.Normal);
							oldLevel=stepper.Value;
							btnChangeAuthorizationLevel.UserInteractionEnabled = false;
							ParentController<AMMainController> ().GetService<IApplicationSettingsService> ().UnregisterNotificationSettings (ApplicationCache.ApplicationUser.ApplicationUserId);
							LoadMenuItems (Menus.Customer,stepper.Enabled=false);
							ApplicationCache.Instance.IsPushEnabled = false;
							GetSelectedItem(cus=>UpdateFromApplicationItem (cus,false));
						}));
						PresentViewController (alert, true, null);
					}
				}));
			if (actionSheet.PopoverPresentationController != null)
				actionSheet.PopoverPresentationController.BarButtonItem = NavigationItem.RightBarButtonItem;
			PresentViewController (actionSheet, true, null);
		}

		private void HandleStepperValueChanged ()
		{
			// oldLevel keeps the maximum: at 5, a stepper value of 3 leaves 5 and 7 raises it to
			// 7.
			if (oldLevel <= stepper.Value)
				oldLevel = stepper.Value;
		}

		private void HandleConfirmButtonClicked(object sender, EventArgs e)
		{
			var actionSheet = UIAlertController.Create (null, null, UIAlertControllerStyle.ActionSheet);
			// The amount is the picker value at the first selected index; First throws when
			// nothing is selected.
			var value = picker.DataProvider.Get (picker.SelectedIndexes.First ());
			actionSheet.AddAction (UIAlertAction.Create (btnRedeem.SelectedTitle(),UIAlertActionStyle.Destructive, (result) => {
				// The redeem title is read here, on the main thread, for the background subtraction.
				var redeemTitle = btnRedeem.Title (UIControlState.Normal);
				// For levels other than opt-in, the change runs only if btnRedeem is selected. At
				// the opt-in level the value is added (subtract false), and Ok sets both the shown
				// and cached level to customer entry, hides confirm and push, and shows history.
				if (authorizationLevel != UserAuth.UserOptinEnabled) {
					ParentController<AMMainController> ().SecondaryAuthentication (btnChangeAuthorizationLevel.Title (UIControlState.Normal), btnRedeem.Selected ? 
                        () => {
                            Task.Factory.StartNew (() => SubtractPoint (value, redeemTitle), TaskCreationOptions.LongRunning);
						} : default(Action));
				} else {
					ParentController<AMMainController> ().SecondaryAuthentication (btnChangeAuthorizationLevel.Title (UIControlState.Normal), () => {
						Task.Factory.StartNew (() => SubtractPoint (value, redeemTitle, false), TaskCreationOptions.LongRunning);
						using (var alert = UIAlertController.Create (AMCommunication.Resources.NoticeText, AMCommunication.Resources.CCUpdateOptinSuccess, UIAlertControllerStyle.Alert)) {
							alert.AddAction (UIAlertAction.Create (AMCommunication.Resources.Ok, UIAlertActionStyle.Default, (obj) => {
								AuthorizationLevel = ApplicationCache.ApplicationUser.AuthorizationLevel = UserAuth.AuthorizationLevelCustomerEntry;
								btnChangeAuthorizationLevel.SetTitle (AMCommunication.Resources.CCEntryLevelChange, UIControlState.Normal);
								btnPushMessage.Hidden=btnConfirm.Hidden = true;
								btnHistory.Hidden=false;
							}));
							PresentViewController (alert, true, null);
						}
					});
				}
			}));
			actionSheet.AddAction (UIAlertAction.Create (AMCommunication.Resources.Cancel, UIAlertActionStyle.Cancel, null));
			// Sets the popover anchor; PopoverPresentationController is null on iPhone.
			if (actionSheet.PopoverPresentationController != null) {
				actionSheet.PopoverPresentationController.SourceView = View;
				// Anchor 20x20 a quarter-width from the right edge and 50 above the bottom; a
				// 400x800 view at the origin gives (300, 750).
				actionSheet.PopoverPresentationController.SourceRect = new RectangleF ((float)(View.Frame.GetMaxX ()-View.Frame.Width/4),(float) View.Frame.Bottom-50,20,20);
			}
			PresentViewController (actionSheet, true, null);
		}
		private void HandlePushMessageButtonClicked(object sender, EventArgs e)
		{
			// Opens the message sheet for the shown customer's user id.
			using(var controller=GetActionSheetController(customerCardAppItem.ApplicationUserId,false))
				PresentViewController(controller,true,null);
		}

		#endregion
		#region Overrides
		internal override void CleanUp()
		{
			var controller = GetType();
			// Same delayed refresh as on the details screen, but checking tab index 2 and fetching
			// general user info.
			Task.Factory.StartNew(state =>Task.Delay((int)(TimeSpan.FromMinutes(1.5).TotalMilliseconds)).Wait(),TaskCreationOptions.LongRunning).
				ContinueWith(state=> {
					if (UIApplication.SharedApplication.ApplicationState == UIApplicationState.Active) {
						InvokeOnMainThread(()=>{
							if (!ParentController<AMBaseController>().GetType().Equals(controller)
								&& ParentController<NavigationBarController>().ParentControllerOfType<TabbarController>().ActivePage<AMNavigationController>(tabIndex: 2).VisibleViewController.GetType().FullName == controller.FullName)
								ApplicationCache.Instance.FetchUserInfoAsync (AMCommunication.Resources.NoticeText, AMCommunication.Resources.NoticeFetchUserInfo, true);
						});
					}
				});
			base.CleanUp ();
		}
		#endregion
		#region Service request methods
		protected ApplicationUser ApplicationUser { get { return ApplicationCache.ApplicationUser; } }

		/// <summary>
		/// The card (customer) of the item is shown; the flag is whether the change is animated.
		/// </summary>
		internal void UpdateFromApplicationItem(ApplicationItem item, bool animated)
		{
			// The user id is replaced only when the item has one; otherwise customerCardAppItem
			// keeps the previous customer.
			ApplicationItem = item;
			if (item.ApplicationUserId.HasValue)
				ApplicationUserId = item.ApplicationUserId.Value;
			UpdateCustomerInfo();
		}

		/// <summary>
		/// The value is taken off the shown customer's points at the portal (added when subtract is
		/// false); a refusal (a balance that does not cover it) is shown with the portal's message.
		/// </summary>
		void SubtractPoint(int value, string title, bool subtract = true)
		{
			// Change is negative when subtracting (30 becomes "-30") and positive otherwise; the
			// card id comes from the item's "CardId" and the title is sent as the reason. This
			// runs on the background task and blocks until the portal answers.
			var call = new ExternalWebCall(LaunchHelper.PortalUrl + "UpdatePoints", Pelvedor.Environment.DataProviderMethod.POST) {
				Body = "CardId=" + Uri.EscapeDataString(ApplicationItem?["CardId"] ?? string.Empty) + "&Change=" + (subtract ? -value : value) + "&Reason=" + Uri.EscapeDataString(title ?? string.Empty)
			};
			var result = Pelvedor.IoC.ServiceLocator.Get<IWebWorkerService>().Execute(call);
			int points;
			InvokeOnMainThread(() => {
				// Only a 200 answer whose body parses as an integer updates the shown balance;
				// anything else shows the portal's text.
				if (result.StatusCode == 200 && int.TryParse(result.Result, out points))
					Value = points;
				else
					Alert(title, result.Result);
			});
		}

		protected Guid ApplicationUserId{set{
				// Reuses the signed-in user's item for that id, or makes a new one with the
				// customer role so UpdateCustomerInfo's role check passes.
				customerCardAppItem=ApplicationUser.ApplicationItems.FirstOrDefault (itm => itm.ApplicationUserId == value) ??
				new ApplicationItem {ApplicationUserId=value, ApplicationUserRole=ApplicationUserBase<ApplicationUser>.CustomerRole};
			}
		}
		protected string UserFullName{set{ userFullName = value; lblFullName.Text = value; }}
		/// <summary>
		/// A new email (new customer) resets the stepper and oldLevel to 0.
		/// </summary>
		protected string UserEmail { set { userEmail = value; lblEmail.Text = value; oldLevel = this.stepper.Value = 0; } }
		protected int Value { set { accountValue = value; lblValue.Text = value.ToString();}}
		protected int AuthorizationLevel{set{ authorizationLevel = value; oldLevel = 0; stepper.Value=oldLevel; this.lblAuth.Text = AuthorizationLevelDisplayNames[value];}}
		/// <summary>
		/// Employees with settings are limited by their RedeemReward operation value; everyone else
		/// gets int.MaxValue.
		/// </summary>
		protected int MaxRewardedPoints{get{
				return ApplicationUser is ApplicationEmployeeUser && ((ApplicationEmployeeUser)ApplicationUser).UserSettings!=null?
						((ApplicationEmployeeUser)ApplicationUser).UserSettings.CampaignOperations[CMSListContent.CMSCampaignType.RedeemReward]:Int32.MaxValue; 
			} 
		}

		/// <summary>
		/// Sends the push message.
		/// </summary>
		protected virtual void SendPushMessage()
		{
			using(var controller=GetActionSheetController(customerCardAppItem.ApplicationUserId,false))
				PresentViewController(controller,true,null);
		}
		/// <summary>
		/// Shows the customer's account rewardHistory page. 
		/// </summary>
		protected virtual void ShowAccountHistory()
		{
			// The underlying base controller is detached first and re-inserted below this screen
			// after the stack is popped to root.
			AMBaseController underlyingController=ParentController<NavigationBarController>().NavigationController.ParentViewController as AMBaseController;
			if (underlyingController != null)
				ParentController<NavigationBarController> ().NavigationController.ParentViewController.RemoveFromParentViewController ();
			// A static detail item titled Reward History with the no-history text as content.
			accountHistoryChild = new ApplicationItem (ApplicationUser) {
				Content=new DetailCMSListContent(){ Title=AMCommunication.Resources.RewardHistory, RichTextContent=AMCommunication.Resources.CCNoHistory, 
					ContentfulTags=Symphony.Core.ContentfulTag.ReceptionistApp }, 
				UILink=ApplicationItem.UILinkStaticDetails, DisplayName=AMCommunication.Resources.RewardHistory};
			if (NavigationController.ParentViewController == null) {
				ParentController<NavigationBarController> ().SetTitle (customerCardAppItem.DisplayName);
				ParentController<NavigationBarController> ().NavigationController.PopToRootViewController (false);
				if (underlyingController != null)
					ParentController<NavigationBarController> ().NavigationController.SetViewControllers (new UIViewController[] { underlyingController, this }, false);
				ParentControllerOfType<AMNavigationController> ().PushController<CCDetailsController> (applController => {
					applController.UpdateFromApplicationItem (accountHistoryChild, null);
					// For CCDetailsController, each Contentful list child carrying all history
					// tags updates the customer's cached account, paired with the app item id at
					// the same index; for other types the argument is null.
					applController.LoadMenuItems (MenusController.StaticDetailMenus, new MenuContext {
						MenuArguments = type => type == typeof(CCDetailsController) ? (applController.CurrentItem as CMSListContent)
							.CMSChildObjects.Select ((arg, index) => new { arg, index }).Where (itm => itm.arg.Content.CMSType == CMSListContent.CMSType.ContentfulList &&
							AppDelegate.CampaignHistoryTag.All (itm.arg.Tags.Contains)).Select (itm => new {
								index=itm.index, cmsAppItemId=itm.arg.Id.ToString(),appItemId=(applController.CurrentItem as CMSListContent)
								.CMSAppItemIdChildObjects.ElementAt(itm.index).ToString(),isSingleItem=false}).ForEach(
							result=>ApplicationCache.Instance.UpdateCachedUserAccount(
									customerCardAppItem.ApplicationUserId.ToString(),
									customerCardAppItem.ApplicationUserId.Value,_=>{},
									result.appItemId,result.cmsAppItemId, CMSListContent.CMSType.ContentfulList,
									default(CMSListContent.CMSSource),result.isSingleItem,CampaignCMSListContent.CampaignQRCodeAssignTag,
									CampaignCMSListContent.CampaignQRCodeAssignTag2,CampaignCMSListContent.CampaignSharedPreferenceProductType)):null
					});
				});
			}
		}
		/// <summary>
		/// Updates the displayed customer information.
		/// </summary>
		private void UpdateCustomerInfo()
		{
			// Only the Employee status does anything. When the shown item has the customer role,
			// the labels are filled from the cached signed-in user and the user id is reset to
			// that user's. Points fall back to 0 without CustomerInfo, and levels below opt-in
			// show as customer entry.
			switch (ApplicationCache.ApplicationStatus) {
			case ApplicationStatusType.Employee:
				if (customerCardAppItem.ApplicationUserRole == ApplicationUserBase<ApplicationUser>.CustomerRole)
					InvokeOnMainThread (() => {
						ApplicationUserId = ApplicationUser.ApplicationUserId;
						UserFullName = ApplicationUser.FullName;
						UserEmail = ApplicationUser.Email;
						Value = ApplicationUser.CustomerInfo?.TotalPoints??0;
						AuthorizationLevel = ApplicationUser.AuthorizationLevel<UserAuth.UserOptinEnabled?UserAuth.AuthorizationLevelCustomerEntry:ApplicationUser.AuthorizationLevel;
					});
				
				break;
			// Customer status leaves the screen unchanged.
			case ApplicationStatusType.Customer:
				break;
			}
		}
		#endregion
	}
}
