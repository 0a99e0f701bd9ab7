using System;

using Pelvedor.CMSConnect.SoapAPI;
using Pelvedor.Platform.Web;
using Foundation;

namespace Pelvedor.Services
{
    [Preserve(AllMembers = true)]
    internal partial class NewsletterService : INewsletterService
    {
        internal const string MailChimpApiKeyArgument = "MailChimpApiKey";
        internal const string MailChimpListIdArgument = "MailChimpListId";
        internal const string DidSubscribeToNewsletterSettingsKey = "DidSubscribeToNewsletter";
        internal const string DidSubscribeToNewsletterWithEmailAddressSettingsKey = "DidSubscribeToNewsletterWithEmailAddress";

        /// <summary>
        /// Fire-and-forget: callers cannot await the outcome, and an exception thrown here is not
        /// returned to the caller. Success is recorded only through the settings and the trigger
        /// action below.
        /// </summary>
        public async void Subscribe(string emailAddress, Environment.NewsletterProvider provider, PropertyBag arguments)
        {
            var didSubscribe = false;
            switch (provider)
            {
                case Environment.NewsletterProvider.MailChimp:

                    if (arguments.Has(NewsletterService.MailChimpApiKeyArgument) &&
                        arguments.Has(NewsletterService.MailChimpListIdArgument))
                    {
                        // Only if we really have an API key and a list id we'll attempt to subscribe
                        var apiKey = arguments.Get(NewsletterService.MailChimpApiKeyArgument);
                        var listId = arguments.Get(NewsletterService.MailChimpListIdArgument);

                        var webService = new ExternalWebservice();
                        // The web call runs off the calling thread. Execution resumes here once
                        // the result is available.
                        var result = await Asynchronizer.ExecuteThreadIndependent(() => webService.AddUserToMailChimpList(apiKey, listId, emailAddress));

                        // A networking failure leaves didSubscribe false, so no settings are
                        // written and no trigger fires.
                        if (!(result is NetworkingExceptionResult))
                        {
                            // Only an exact 200 counts as subscribed. Any other status code,
                            // including other 2xx codes, is treated as not subscribed.
                            didSubscribe = result.ResultCode == 200;
                        }
                    }
                    else
                    {
                        Log.Warning(Properties.Resources.NewsletterServiceArgumentMissing, StringResources.Get("/Core/NewsletterServiceMailchimp"));
                    }
                    break;

                // Rpc does nothing and leaves didSubscribe false, so neither settings nor events
                // change for this provider.
                case Environment.NewsletterProvider.Rpc:

                    break;

                // Any provider value not handled above also falls back to push notifications and
                // is always treated as success.
                case Environment.NewsletterProvider.None:
                default:

                    // No newsletter provider defined, so simply use the push notifications functionality
                    SubscribeForPushNotifications(emailAddress);

                    didSubscribe = true;
                    break;
            }

            // Both settings keys are written together, and Unsubscribe removes both together.
            if (didSubscribe)
            {
                // Keep track of the fact that the user has subscribed to the
                // newsletter so that we stop asking him again and again...
                Context.Current.Settings.Put(NewsletterService.DidSubscribeToNewsletterSettingsKey, true);
                Context.Current.Settings.Put(NewsletterService.DidSubscribeToNewsletterWithEmailAddressSettingsKey, emailAddress);

                // The user might have not enabled push notifications as such, but since he/she has subscribed
                // to the newsletter we also still need to see his/her device as a push notification receiver
                Context.Current.DeviceInfo.RegisterPushEndpoint();

                // Tell the user that he/she has subscribed to the newsletter.
                Context.Current.Eventing.FireTriggerAction(TriggerActions.DidSubscribeToNewsletter);
            }
        }

        /// <summary>
        /// Mirrors Subscribe: fire-and-forget, with the same 200-only success rule and the same
        /// provider handling.
        /// </summary>
        public async void Unsubscribe(string emailAddress, Environment.NewsletterProvider provider, PropertyBag arguments)
        {
            var didUnsubscribe = false;

            switch (provider)
            {
                case Environment.NewsletterProvider.MailChimp:

                    if (arguments.Has(NewsletterService.MailChimpApiKeyArgument) &&
                        arguments.Has(NewsletterService.MailChimpListIdArgument))
                    {
                        // Only if we really have an API key and a list id we'll attempt to unsubscribe
                        var apiKey = arguments.Get(NewsletterService.MailChimpApiKeyArgument);
                        var listId = arguments.Get(NewsletterService.MailChimpListIdArgument);

                        var webService = new ExternalWebservice();
                        var result = await Asynchronizer.ExecuteThreadIndependent(() => webService.RemoveUserFromMailChimpList(apiKey, listId, emailAddress));

                        if (!(result is NetworkingExceptionResult))
                        {
                            didUnsubscribe = result.ResultCode == 200;
                        }
                    }
                    else
                    {
                        Log.Warning(Properties.Resources.NewsletterServiceArgumentMissing, StringResources.Get("/Core/NewsletterServiceMailchimp"));
                    }
                    break;

                case Environment.NewsletterProvider.Rpc:

                    break;

                case Environment.NewsletterProvider.None:
                default:

                    // No newsletter provider defined, so simply use the push notifications functionality
                    UnsubscribeFromPushNotifications(emailAddress);

                    didUnsubscribe = true;
                    break;
            }

            // Settings are cleared only on success. A failed MailChimp call leaves the user marked
            // as subscribed.
            if (didUnsubscribe)
            {
                Context.Current.Settings.Remove(NewsletterService.DidSubscribeToNewsletterSettingsKey);
                Context.Current.Settings.Remove(NewsletterService.DidSubscribeToNewsletterWithEmailAddressSettingsKey);

                // Tell the user that he/she has unsubscribed from the newsletter.
                Context.Current.Eventing.FireTriggerAction(TriggerActions.DidUnsubscribeFromNewsletter);
            }
        }
    }
}
