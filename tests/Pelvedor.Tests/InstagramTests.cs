using Accounts;
using Foundation;
using Pelvedor.Dataconnectors.Instagram;
using Pelvedor.IO;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class InstagramTests
    {
        [Fact]
        public void With_the_named_account_a_users_photos_come_from_the_replacement_newest_first_with_their_counts()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_INSTAGRAM_URL", backend.BaseAddress + "instagram/");
            Start();
            ACAccountStore.AddAccount("instagram", "demo-instagram-token");
            try
            {
                bool? signedIn = null;
                PlatformUtilities.RequestInstagramToken(hasToken => signedIn = hasToken);
                RunUntil(() => signedIn != null);
                Assert.True(signedIn);

                string parsed = null;
                int completions = 0;
                var source = new InstagramDataSource<string>();
                // The connector's own address, which the setting points at the replacement.
                source.SetNewRequest(new NetworkRequest("https://api.instagram.com/v1/users/self/media/recent/?count=2", "instagram-self.json"));
                source.AccessToken = new InstagramAccess();
                source.ParseHandler = (data, onError) => parsed = data;
                source.UpdateCompleted += (sender, e) => completions++;
                source.Update(true);
                RunUntil(() => parsed != null || completions >= 2);

                Assert.NotNull(parsed);
                Assert.Contains("\"id\":\"907_501\"", parsed);
                Assert.Contains("\"id\":\"905_501\"", parsed);
                Assert.DoesNotContain("903_501", parsed);
                Assert.Contains("\"next_max_id\":\"905_501\"", parsed);
            }
            finally
            {
                ACAccountStore.AddAccount("instagram", null);
                NSUserDefaults.StandardUserDefaults.RemoveObject("InstagramAccessToken");
                // The update read the sample app into TheApp.Current, which no launch drops again.
                TheApp.ClearInstance();
            }
        }
    }
}
