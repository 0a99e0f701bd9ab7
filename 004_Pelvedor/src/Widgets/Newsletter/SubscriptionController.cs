/*
 * Lets a user subscribe or unsubscribe an email address to a newsletter. The two buttons call
 * Subscribe or Unsubscribe, which first check the address and show an alert if it fails. Otherwise
 * they call the INewsletterService from the service locator with the item's provider and any
 * MailChimp list and key. A true result re-enables the navigation bar and dismisses the
 * controller.
 */
using System;
using System.Threading.Tasks;
using Constraints = System.Collections.Generic.List<Foundation.NSObject>;

using Pelvedor.Widgets.DataList;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Pelvedor.Services;
using static Pelvedor.Environment;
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
				// The provider is stored as its number, for example "1". CurrentProvider parses it
				// back and accepts either a number or a name.
				ApplicationItem[ProviderProperty] = ((int)value).ToString();
			}
		}

		internal virtual string DescriptionText {
			set {
				ApplicationItem[DescriptionTextProperty] = value;
			}
		}

		/// <summary>
		/// The provider set on the item, by number or name; without one the app's own (push
		/// messages) is used.
		/// </summary>
		NewsletterProvider CurrentProvider {
			get {
				NewsletterProvider provider;
				// The parse ignores case, and a missing or unknown name gives PelveDor. Any
				// numeric text parses, even a number that names no provider.
				return Enum.TryParse(ApplicationItem?[ProviderProperty], true, out provider) ? provider : NewsletterProvider.PelveDor;
			}
		}

		/// <summary>
		/// The MailChimp list and key set on the item, under the names the newsletter service reads.
		/// </summary>
		PropertyBag NewsletterArguments {
			get {
				var arguments = new PropertyBag();
				var apiKey = ApplicationItem?[MailChimpApiKeyProperty];
				var listId = ApplicationItem?[MailChimpListIdProperty];
				// Empty settings are left out, so the service receives only the values that are
				// set.
				if (!string.IsNullOrEmpty(apiKey))
					arguments.SetValue(NewsletterService.MailChimpApiKeyArgument, apiKey);
				if (!string.IsNullOrEmpty(listId))
					arguments.SetValue(NewsletterService.MailChimpListIdArgument, listId);
				return arguments;
			}
		}

		Task<bool> Subscribe ()
		{
			if (!EmailAddressIsValid ())
				return Task.FromResult (false);
			// An invalid address completes with false without calling the service.
			return ServiceLocator.Get<INewsletterService> ().SubscribeAsync(CurrentProvider, txtEmailAddress.Text, NewsletterArguments);
		}

		Task<bool> Unsubscribe ()
		{
			if (!EmailAddressIsValid ())
				return Task.FromResult (false);
			return ServiceLocator.Get<INewsletterService> ().UnsubscribeAsync(CurrentProvider, txtEmailAddress.Text, NewsletterArguments);
		}

		/// <summary>
		/// An empty or malformed address goes to no newsletter: the user is told so.
		/// </summary>
		bool EmailAddressIsValid ()
		{
			if (ServiceLocator.Get<IValidationService> ().IsValidEmail (txtEmailAddress.Text))
				return true;
			Alert (Services.IOS.LocalizedStrings.BT ("MissingRequiredValuesAlert"), Services.IOS.LocalizedStrings.BT ("EmailIsInvalid"));
			return false;
		}

		/// <summary>
		/// Setup the view parameters:
		/// </summary>
		protected override void AMSetupControls ()
		{
			btnSubscribe.TouchUpInside += HandleSubscribeButtonClicked;
			btnUnsubscribe.TouchUpInside += HandleUnsubscribeButtonClicked;
		}

		async void HandleUnsubscribeButtonClicked (object sender, EventArgs e)
		{
			// On false, whether from an invalid address or a failed call, the screen stays open so
			// the user can try again.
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

		/// <summary>
		/// A navigation controller must be present, because both steps go through it.
		/// </summary>
		void DismissController ()
		{
			// Re-enable the navigation bar and dismiss the view controller:
			NavigationController.NavigationBar.UserInteractionEnabled = true;
			NavigationController.DismissViewController(true, null);
		}
	}
}
