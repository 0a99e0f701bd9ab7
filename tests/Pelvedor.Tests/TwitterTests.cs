using System;
using System.Linq;
using Accounts;
using UIKit;
using Xunit;

namespace Pelvedor.Tests
{
    public class TwitterTests
    {
        [Fact]
        public void The_device_account_request_is_granted_only_when_a_twitter_account_is_named()
        {
            ProgramHost.Start();
            var twitter = SocialManager.AccountStore.FindAccountType(ACAccountType.Twitter);
            bool? granted = null;

            // A device with no account: the user is told, the request completes as not granted.
            SocialManager.AvailableAccountRequest(twitter, (ok, error) => granted = ok);
            ProgramHost.RunUntil(() => UIApplication.SharedApplication.KeyWindow.Subviews.OfType<UIAlertView>().Any());
            var alert = UIApplication.SharedApplication.KeyWindow.Subviews.OfType<UIAlertView>().Single();
            alert.DismissWithClickedButtonIndex(0, false);
            Assert.False(granted);

            ACAccountStore.AddAccount(ACAccountType.Twitter, "demo");
            try
            {
                granted = null;
                SocialManager.AvailableAccountRequest(twitter, (ok, error) => granted = ok);
                ProgramHost.RunUntil(() => granted != null);
                Assert.True(granted);
                Assert.Equal("demo", SocialManager.AccountStore.FindAccounts(twitter).Single().Username);
            }
            finally
            {
                ACAccountStore.AddAccount(ACAccountType.Twitter, null);
            }
        }
    }
}
