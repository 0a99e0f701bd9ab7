using System;
using System.Threading.Tasks;

using Pelvedor.CMSConnect.SoapAPI;
using Pelvedor.Platform.Web;
using Foundation;
using Pelvedor.IoC;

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
        /// Returns whether the user is subscribed. Success is recorded through the settings and the
        /// signal below.
        /// </summary>
        public async Task<bool> SubscribeAsync(Environment.NewsletterProvider provider, string emailAddress, PropertyBag arguments)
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
                case Environment.NewsletterProvider.PelveDor:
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
                ContextService.Context.Settings.SaveValue(NewsletterService.DidSubscribeToNewsletterSettingsKey, true);
                ContextService.Context.Settings.SaveValue(NewsletterService.DidSubscribeToNewsletterWithEmailAddressSettingsKey, emailAddress);

                // The user might have not enabled push notifications as such, but since he/she has subscribed
                // to the newsletter we also still need to see his/her device as a push notification receiver
                ServiceLocator.Get<INotificationService>().EnablePushNotifications();

                // Tell the user that he/she has subscribed to the newsletter.
                ContextService.Context.FireCustomSignal(Signals.DidSubscribeToNewsletter);
            }
            return didSubscribe;
        }

        /// <summary>
        /// Mirrors SubscribeAsync, with the same 200-only success rule and the same provider
        /// handling.
        /// </summary>
        public async Task<bool> UnsubscribeAsync(Environment.NewsletterProvider provider, string emailAddress, PropertyBag arguments)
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

                case Environment.NewsletterProvider.PelveDor:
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
                ContextService.Context.Settings.SaveValue(NewsletterService.DidSubscribeToNewsletterSettingsKey, null);
                ContextService.Context.Settings.SaveValue(NewsletterService.DidSubscribeToNewsletterWithEmailAddressSettingsKey, null);

                // Tell the user that he/she has unsubscribed from the newsletter.
                ContextService.Context.FireCustomSignal(Signals.DidUnsubscribeFromNewsletter);
            }
            return didUnsubscribe;
        }

        public bool DidSubscribe()
        {
            string emailAddress;
            return DidSubscribe(out emailAddress);
        }

        /// <summary>
        /// Whether the user subscribed to the newsletter, and with which address (null when not).
        /// </summary>
        public bool DidSubscribe(out string emailAddress)
        {
            var settings = ContextService.Context.Settings;
            var didSubscribe = settings != null && Convert.ToBoolean(settings.LoadValue(NewsletterService.DidSubscribeToNewsletterSettingsKey, false));
            emailAddress = didSubscribe ? settings.LoadValue(NewsletterService.DidSubscribeToNewsletterWithEmailAddressSettingsKey, null) as string : null;
            return didSubscribe;
        }

        /// <summary>
        /// Without a newsletter provider the newsletter comes as push messages: the device is
        /// registered for them.
        /// </summary>
        private void SubscribeForPushNotifications(string emailAddress)
        {
            ServiceLocator.Get<INotificationService>().EnablePushNotifications();
        }

        private void UnsubscribeFromPushNotifications(string emailAddress)
        {
            ServiceLocator.Get<INotificationService>().DisablePushNotifications();
        }
    }
}
