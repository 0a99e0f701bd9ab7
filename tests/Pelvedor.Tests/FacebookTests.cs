using System;
using System.IO;
using System.Linq;
using Accounts;
using Foundation;
using Pelvedor.Dataconnectors.Facebook;
using Pelvedor.IO;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class FacebookTests
    {
        /// <summary>
        /// Asks the device for a Facebook token as the data source does, and waits for the answer.
        /// </summary>
        static bool RequestToken()
        {
            bool? answer = null;
            PlatformUtilities.RequestFacebookToken(hasToken => answer = hasToken);
            RunUntil(() => answer != null);
            return answer.Value;
        }

        /// <summary>
        /// Updates a feed source of the page against the replacement and gives the answer it parsed, or null.
        /// </summary>
        static string Feed(string query)
        {
            string parsed = null;
            int completions = 0;
            var source = new FacebookDataSource<string>();
            source.SetNewRequest(new NetworkRequest(FacebookSetup.GraphUrl + "1234567890/feed?" + query, "facebook-feed-" + System.Guid.NewGuid().ToString("N") + ".json"));
            source.ParseHandler = (data, onError) => parsed = data;
            source.UpdateCompleted += (sender, e) => completions++;
            source.Update(true);
            // A refused fetch reports completion twice: at the failure and when the update ends.
            RunUntil(() => parsed != null || completions >= 2);
            return parsed;
        }

        [Fact]
        public void Without_an_account_the_feed_is_refused_and_with_the_named_account_its_token_brings_the_posts()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_FACEBOOK_URL", backend.BaseAddress + "facebook/");
            Start();
            NSUserDefaults.StandardUserDefaults.RemoveObject("FacebookAccessToken");
            ACAccountStore.AddAccount("facebook", null);
            try
            {
                Assert.False(RequestToken());
                Assert.Null(PlatformUtilities.GetToken("FacebookAccessToken"));
                Assert.Null(Feed("limit=2"));

                ACAccountStore.AddAccount("facebook", "demo-facebook-token");
                Assert.True(RequestToken());
                Assert.Equal("demo-facebook-token", PlatformUtilities.GetToken("FacebookAccessToken"));
                var feed = Feed("limit=2");
                Assert.Contains("Bericht 12 van Pelvedor", feed);
                Assert.Contains("Bericht 11 van Pelvedor", feed);
                Assert.DoesNotContain("Bericht 10 van Pelvedor", feed);
                Assert.Contains("\"next\"", feed);
            }
            finally
            {
                ACAccountStore.AddAccount("facebook", null);
                NSUserDefaults.StandardUserDefaults.RemoveObject("FacebookAccessToken");
                // The update read the sample app into TheApp.Current, which no launch drops again.
                TheApp.ClearInstance();
            }
        }

        [Fact]
        public void A_feed_that_cannot_be_fetched_reports_the_failure_and_completes_once()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_FACEBOOK_URL", backend.BaseAddress + "facebook/");
            Start();
            try
            {
                backend.Stop();
                object failure = null;
                int completions = 0;
                var source = new FacebookDataSource<string>();
                source.SetNewRequest(new NetworkRequest(FacebookSetup.GraphUrl + "1234567890/feed?limit=2", "facebook-feed-" + Guid.NewGuid().ToString("N") + ".json"));
                source.ParseHandler = (data, onError) => data;
                source.UpdateCompleted += (sender, e) => completions++;
                source.UpdateFailed += (sender, e) => failure = e;
                source.Update(true);
                RunUntil(() => failure != null && completions > 0);

                Assert.NotNull(failure);
                Assert.Equal(1, completions);
            }
            finally
            {
                TheApp.ClearInstance();
            }
        }

        [Fact]
        public void A_request_carries_the_kept_token_once_in_place_of_the_one_it_had()
        {
            NSUserDefaults.StandardUserDefaults.SetString("kept", "FacebookAccessToken");
            try
            {
                Assert.Equal("http://graph.example/1/feed?limit=2&access_token=kept", FacebookSetup.CreateFacebookRequest("http://graph.example/1/feed?access_token=old&limit=2").Url);
                Assert.Equal("http://graph.example/1/feed?access_token=kept", FacebookSetup.CreateFacebookRequest("http://graph.example/1/feed").Url);
            }
            finally
            {
                NSUserDefaults.StandardUserDefaults.RemoveObject("FacebookAccessToken");
            }
        }
            [Fact]
        public void The_events_display_Facebook_reads_the_events_of_the_apps_page_with_the_kept_token()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_FACEBOOK_URL", backend.BaseAddress + "facebook/");
            var installation = CopySample("pelvedor-fbevents-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("<settings>", "<settings>\n    <setting name=\"ASAFBIID\" value=\"1234567890\" />"));
            Start(installation);
            NSUserDefaults.StandardUserDefaults.SetString("demo-facebook-token", "FacebookAccessToken");
            try
            {
                var connector = (DataConnector<IDataSource>)Activator.CreateInstance(Widget.GetDataConnectorType("Events", IosImplLevel.Advanced), true);
                Assert.IsType<FacebookEventDataConnector>(connector);
                connector.ApplicationItem = Item("Home");
                connector.RefreshDataSource();
                RunUntil(() => connector.DataSource.Result != null);

                Assert.NotNull(connector.DataSource.Result);
            }
            finally
            {
                NSUserDefaults.StandardUserDefaults.RemoveObject("FacebookAccessToken");
                TheApp.ClearInstance();
            }
        }

        [Fact]
        public void The_comments_connector_asks_the_devices_account_when_refused_and_then_brings_the_posts_comments()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_FACEBOOK_URL", backend.BaseAddress + "facebook/");
            Start();
            NSUserDefaults.StandardUserDefaults.RemoveObject("FacebookAccessToken");
            ACAccountStore.AddAccount("facebook", "demo-facebook-token");
            try
            {
                var connector = (DataConnector<IDataSource>)Activator.CreateInstance(Widget.GetDataConnectorType("FacebookComments"), true);
                Assert.IsType<FacebookCommentsDataConnector>(connector);
                var item = new ApplicationItem("Comments");
                item.SetProperty("PostId", "1234567890_12");
                connector.ApplicationItem = item;
                connector.RefreshDataSource();
                // The first fetch carries no token and is refused; the account's token fetches again.
                RunUntil(() => connector.DataSource.Result != null);

                Assert.Equal("demo-facebook-token", PlatformUtilities.GetToken("FacebookAccessToken"));
                Assert.NotNull(connector.DataSource.Result);
            }
            finally
            {
                ACAccountStore.AddAccount("facebook", null);
                NSUserDefaults.StandardUserDefaults.RemoveObject("FacebookAccessToken");
                TheApp.ClearInstance();
            }
        }

        [Fact]
        public void Without_an_account_the_wall_shows_the_pages_header_and_no_posts()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_FACEBOOK_URL", backend.BaseAddress + "facebook/");
            NSUserDefaults.StandardUserDefaults.RemoveObject("FacebookAccessToken");
            ACAccountStore.AddAccount("facebook", null);
            try
            {
                var output = Start(CopySample("pelvedor-facebook-"), input: "tap Facebook wall\n");
                var wall = Assert.IsType<FacebookViewController>(Root.TopViewController);
                RunUntil(() => false);

                // The header stands for the page until its own answer comes; the feed is refused
                // (no token) and the device has no account to give one, so no post is shown.
                Assert.Contains("text=\"Pelvedor\"", output);
                Assert.Equal(0, (int)wall.TableView.NumberOfRowsInSection(0));
                Assert.Null(PlatformUtilities.GetToken("FacebookAccessToken"));
            }
            finally
            {
                NSUserDefaults.StandardUserDefaults.RemoveObject("FacebookAccessToken");
            }
        }
    

        [Fact]
        public void With_an_account_the_wall_lists_the_pages_posts_and_a_post_opens_its_comments()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_FACEBOOK_URL", backend.BaseAddress + "facebook/");
            NSUserDefaults.StandardUserDefaults.RemoveObject("FacebookAccessToken");
            ACAccountStore.AddAccount("facebook", "demo-facebook-token");
            try
            {
                Start(CopySample("pelvedor-facebook-"), input: "tap Facebook wall\n");
                var wall = Assert.IsType<FacebookViewController>(Root.TopViewController);
                RunUntil(() => (int)wall.TableView.NumberOfRowsInSection(0) > 0);

                // Each post's row shows its text, time and counts; a post's Reageren opens its comments.
                Assert.Contains("text=\"Bericht 12 van Pelvedor\"", UIApplication.DescribeScreen());
                Tap(All(wall.View).OfType<UILabel>().First(l => l.Text == "Reageren" && l.Superview.Superview is FacebookTableCell));
                RunUntil(() => UIApplication.DescribeScreen().Contains("Mooi!"));
                Assert.IsType<FacebookCommentsView>(Root.TopViewController);
                Assert.Contains("text=\"Leuk bericht\"", UIApplication.DescribeScreen());
            }
            finally
            {
                ACAccountStore.AddAccount("facebook", null);
                NSUserDefaults.StandardUserDefaults.RemoveObject("FacebookAccessToken");
            }
        }
    }
}
