/*
 * Lists the rewards available to customers. Initialize configures a data source that keeps child
 * content under the reward campaign menu, keeps customer-type items only and groups them by
 * campaign type read from tags. It also reloads the list whenever a RedeemReward notification
 * arrives. Tapping a row, or an active campaign session that is not yet updated when the screen
 * appears, goes to ShowCampaignDetails. That copies the reward into the cached
 * "InternalRewardDetails" item, its parent and matching rewards, then pushes the details screen.
 */
using System;
using Environment;
using Foundation;
using System.Collections.Generic;
using UIKit;
using Pelvedor.DataModel;
using Pelvedor.Services;
using System.Linq;

namespace Pelvedor.Widgets
{
	/// <summary>
	/// Controller listing the available rewards
	/// </summary>
	[Preserve(AllMembers=true)]
	[Widget("InternalRewards")]
	internal class CCRewardsController : TemplateBaseList<CMSListContent>
	{
		#region Constants
		internal static readonly string ItemTemplate=XMLExtensions.GetCoiXml(@"
			<p id='main' flex-direction='row' justify-content='center' align-items='center' 
							border-bottom-width='1' border-bottom-color='#d8d8d8' border-top-width='1' 
							border-top-color='#d8d8d8' margin='20' padding-vertical='20' padding-horizontal='10'
							padding-right='15'>
				<lbl id='{0}'  font-size='16' number-of-lines='1' align-items='center' justify-content='flex-start'
						flex-grow='1' weight='2' margin='8' />
				<v id='vSeparator' />
				<lbl id='{1}'  font-size='17' number-of-lines='1' align-items='center' justify-content='flex-end' 
						weight='1' margin='8' />
			</p>",AMCommunication.Resources.ProductRoyaltyPoint,AMCommunication.Resources.RewardValue);
		#endregion
		#region Base overrides
		/// <summary>
		/// Initializes a new instance of the <see cref="T:Pelvedor.Widgets.CCRewardsController"/> class.
		/// </summary>
		public CCRewardsController()
		{
		}

		public CCRewardsController (IntPtr ptr) : base (ptr)
		{
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);
			// In an active campaign session not yet updated, the first reward grouped under
			// RedeemReward opens directly and the session flag is cleared.
			if (ApplicationCache.Instance.IsCampaignActivitySession && !ApplicationCache.Instance.IsCampaignOfSessionUpdated)
				InvokeOnMainThread (() => {
					InvokeOnMainThread (() => {
						ShowCampaignDetails (dictionaryContent[CMSListContent.CMSCampaignType.RedeemReward][0]);
						ApplicationCache.Instance.IsCampaignActivitySession=false;
					});
				});
		}
		/// <summary>
		/// Raises the item selected event.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="indexPath">Index path.</param>
		internal override void DidSelectRow(CMSListContent item, NSIndexPath indexPath)
		{
			base.DidSelectRow (item, indexPath);
			// Selection opens the reward's own details after the base handling.
			ShowCampaignDetails (item);
		}

		/// <summary>
		/// A reward opens its own details (ShowCampaignDetails), not the app's detail screen.
		/// </summary>
		protected override void PerformSegue(string identifier, CMSListContent item)
		{
		}
		#endregion
		#region Service request methods
		protected override void Initialize()
		{
			base.Initialize ();
			// Source content is filtered to the reward campaign menu; items are kept only when
			// customer-type and in that menu, and are grouped by the campaign type derived from
			// their tags.
			ConfigureInitialDataSetup (new ReferenceCMSListContent<CampaignCMSListContent, CMSListContent>{
				ResolveGetDataSource=(pageId,state)=>applicationService.GetChildContent(pageId,state).Where(itm=>itm.ParentMenu==AMConstants.RewardCampaignMenu).ToArray (),
				ReferenceContentGetter=content=>content.CMSChildObjects
			}, new DataSourceRequest<CampaignCMSListContentRequestResult<CMSListContent>, CMSListContent>{
				DataForApp=itm=>itm!=null&&itm.UserType==ApplicationUser.UserType.Customer && itm.ParentMenu==AMConstants.RewardCampaignMenu,
				GroupBy=itm=>CMSListContent.GetCampaignTypeByTags(itm.CMSContent.Tags)
			});
			this.placeholderRenderingCount = 2;
			// A RedeemReward notification reloads the data on the main thread.
			ApplicationCache.Instance.RegisterCampaignForNotification (CMSListContent.CMSCampaignType.RedeemReward, () => {
				InvokeOnMainThread(()=> { UpdateData();});
			});
		}

		/// <summary>
		/// ItemTemplate's row in the layout XML the lists read: the reward's name, then its cost
		/// (value) in points and the rewards left.
		/// </summary>
		const string RowTemplate =
			"<container direction=\"horizontal\" padding=\"10\">" +
			"	<label field=\"Name\" width=\"fill_parent\" max-lines=\"1\" height=\"wrap_content\" />" +
			"	<container direction=\"vertical\" width=\"wrap_content\" valign=\"center\">" +
			"		<label field=\"Cost\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />" +
			"		<label field=\"Stock\" max-lines=\"1\" height=\"wrap_content\" halign=\"center\" />" +
			"	</container>" +
			"</container>";

		/// <summary>
		/// The list is set up (Initialize) once its view is loaded.
		/// </summary>
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// The row template is set before Initialize configures the data source.
			Template = RowTemplate;
			Initialize();
		}

		protected ApplicationUser ApplicationUser { get { return ApplicationCache.ApplicationUser; } }

		/// <summary>
		/// Looked up from the service locator on each access.
		/// </summary>
		IApplicationService applicationService { get { return Pelvedor.IoC.ServiceLocator.Get<IApplicationService>(); } }

		void ShowCampaignDetails(CMSListContent item)
		{
			// First throws InvalidOperationException when the user has no "InternalRewardDetails"
			// item.
			var content=ApplicationUser.ApplicationItems.First(itm=>itm.UILink=="InternalRewardDetails");
			// The reward's data is copied into the details item, its parent, and every cached
			// reward with the same campaign type (compared by szCampaignTypeText), then the
			// details screen is pushed with the details item.
			ApplicationCache.Instance.UpdateAppItemFromCMS(content, item);
			ApplicationCache.Instance.UpdateAppItemFromCMS(content.UIParent, item);
			ApplicationCache.Instance.InternalRewards.Where (itm => itm.CMSDictionary.GetValueOrDefault (szCampaignTypeText) == 
				item.CMSDictionary.GetValueOrDefault(szCampaignTypeText)).ForEach (itm =>  ApplicationCache.Instance.UpdateAppItemFromCMS (itm, item));
			ParentControllerOfType<TabbarController>().PushController<CCRewardDetailsController>(dt=>dt.UpdateFromApplicationItem(content));
		}
		#endregion
	}

}
