using System;
using Constraints = System.Collections.Generic.List<Foundation.NSObject>;

using Pelvedor.ViewControllers;
using Pelvedor.Widgets.DataList;
using Pelvedor.DataModel;
using Pelvedor.Environment;
using Foundation;
using UIKit;

namespace Pelvedor.Widgets.Newsletter
{
	[Preserve (AllMembers = true), Widget ("Newsletter"), PelvedorID ("D35DB815-7F45-40B0-8744-6201A7EC8D6A"),
	 WidgetLayout ("Widgets/Newsletter/Templates/SubscribeController.xml")]
	partial class SubscriptionController : WidgetBase
	{
		public const string ProviderProperty = "Provider";
		public const string DescriptionTextProperty = "Description";
		public const string MailChimpListIdProperty = "MailChimp_ListId";
		public const string MailChimpApiKeyProperty = "MailChimp_ApiKey";

		public SubscriptionController ()
		{
		}

		public SubscriptionController (IntPtr ptr)
			: base(ptr)
		{
		}


		protected DWButton btnSubscribe;
		protected DWTextField txtEmailAddress;
		protected DWLinearLayout cntControls;
		protected DWButton btnUnsubscribe;
				
		#region DataList Settings
		#endregion

		internal virtual NewsletterProvider Provider {
			set {
				// Stored as the enum's integer value.
				Settings[SettingsBase.NewsletterProvider] = (int)value;
			}
		}

		internal virtual string DescriptionText {
			set {
				Settings[SettingsBase.NewsletterMessageBody] = value;
			}
		}

		/// <summary>
		/// Setup the view parameters:
		/// </summary>
		protected override void AMSetupControls ()
		{
			// Both buttons must be set up from the layout before this runs.
			btnSubscribe.TouchUpInside += HandleSubscribeButtonClicked;
			btnUnsubscribe.TouchUpInside += HandleUnsubscribeButtonClicked;
		}

		async void HandleUnsubscribeButtonClicked (object sender, EventArgs e)
		{
			// Dismisses only when Unsubscribe returns true; on failure the screen stays.
			if (await Unsubscribe()) {
				DismissController();
			}
		}

		async void HandleSubscribeButtonClicked (object sender, EventArgs e)
		{		
			if (await Subscribe()) {
				DismissController();
			}
		}

		void DismissController ()
		{
			// Re-enable the navigation bar and dismiss the view controller:
			NavController.NavigationBar.UserInteractionEnabled = true;
			NavController.DismissViewController(true, null);
		}
	}
}
