using System.IO;
using Accounts;
using Facebook;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class FacebookAccessTests
    {
        [Fact]
        public void Without_an_account_the_sign_in_stays_open_and_with_one_its_token_and_the_websites_user_are_kept()
        {
            var backend = StartBackend();
            Start();
            Constant.DWSettings.Save("FBAccessToken", null);
            ACAccountStore.AddAccount("facebook", null);
            try
            {
                var access = new FacebookAccess();
                int signedIn = 0;
                var screen = new UIViewController();
                access.Login(() => signedIn++, screen);
                UIApplication.RunUntilDone();
                Assert.IsType<FacebookAuthorizationViewController>(screen.PresentedViewController);
                Assert.False(access.IsLoggedin);
                Assert.Equal(0, signedIn);

                ACAccountStore.AddAccount("facebook", "demo-facebook-token");
                var other = new UIViewController();
                access.Login(() => signedIn++, other);
                RunUntil(() => signedIn > 0);
                Assert.Equal(1, signedIn);
                Assert.Null(other.PresentedViewController);
                Assert.True(access.IsLoggedin);
                Assert.Equal("demo-facebook-token", access.AccessToken);
                Assert.Equal("Demo Gebruiker", access.LogedInUser.name);
                Assert.Equal("10001", access.LogedInUser.id);

                access.Logout();
                Assert.False(access.IsLoggedin);
                Assert.Null(access.AccessToken);
            }
            finally
            {
                ACAccountStore.AddAccount("facebook", null);
                Constant.DWSettings.Save("FBAccessToken", null);
            }
        }

        [Fact]
        public void A_shared_text_goes_after_sign_in_to_the_users_wall_with_its_link()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_FACEBOOK_URL", backend.BaseAddress + "facebook/");
            Start();
            ACAccountStore.AddAccount("facebook", "demo-facebook-token");
            try
            {
                var posts = Path.Combine(backend.DataFolder, "facebook", "posts.json");
                FacebookDataConnector.ShareString(null, "Gedeeld vanuit de app", new UIViewController(), "http://www.pelvedor.example/");
                RunUntil(() => Read(posts).Contains("Gedeeld vanuit de app"));
                var wall = Read(posts);
                Assert.Contains("\"10001_1\"", wall);
                Assert.Contains("http://www.pelvedor.example/", wall);
            }
            finally
            {
                ACAccountStore.AddAccount("facebook", null);
                Constant.DWSettings.Save("FBAccessToken", null);
            }
        }

        static string Read(string file)
        {
            try
            {
                return File.ReadAllText(file);
            }
            catch (IOException)
            {
                return "";
            }
        }
    }
}
