using System;
using System.Linq;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class TwitterTimeLineTests
    {
        [Fact]
        public void The_twitter_launcher_shows_its_accounts_timeline_newest_first()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", backend.BaseAddress.TrimEnd('/'));
            try
            {
                Start(input: "tap More screens\ntap Twitter\n");
                RunUntil(() => UIKit.UIApplication.DescribeScreen().Contains("Welcome to the new #pelvedor app"));

                var screen = UIKit.UIApplication.DescribeScreen();
                Assert.IsType<TwitterLauncher>(Root.TopViewController);
                Assert.True(screen.IndexOf("Our team at the harbour") < screen.IndexOf("Version 2 is out") && screen.IndexOf("Version 2 is out") < screen.IndexOf("Welcome to the new"));
                Assert.DoesNotContain("harbourcafe", screen);

                // A newer tweet comes with a pull.
                var tweets = System.Xml.Linq.XElement.Load(System.IO.Path.Combine(backend.DataFolder, "twitter", "tweets.xml"));
                tweets.Add(new System.Xml.Linq.XElement("tweet", new System.Xml.Linq.XAttribute("id", 6001), new System.Xml.Linq.XAttribute("user", "pelvedor"),
                    new System.Xml.Linq.XAttribute("created_at", "2026-12-05T10:00:00Z"), new System.Xml.Linq.XElement("text", "Fresh from the harbour")));
                tweets.Save(System.IO.Path.Combine(backend.DataFolder, "twitter", "tweets.xml"));
                var pull = All(Root.View).OfType<UIKit.UIRefreshControl>().First();
                pull.SendActionForControlEvents(UIKit.UIControlEvent.ValueChanged);
                RunUntil(() => UIKit.UIApplication.DescribeScreen().Contains("Fresh from the harbour"));
                screen = UIKit.UIApplication.DescribeScreen();
                Assert.True(screen.IndexOf("Fresh from the harbour") >= 0 && screen.IndexOf("Fresh from the harbour") < screen.IndexOf("Our team at the harbour"));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", null);
            }
        }

        [Fact]
        public void A_tweet_row_opens_its_detail_and_a_swipe_goes_to_the_next_tweet()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", backend.BaseAddress.TrimEnd('/'));
            try
            {
                Start(input: "tap More screens\ntap Twitter\n");
                RunUntil(() => UIKit.UIApplication.DescribeScreen().Contains("Welcome to the new #pelvedor app"));
                var table = All(Root.View).OfType<UIKit.UITableView>().First();
                table.Source.RowSelected(table, Foundation.NSIndexPath.FromRowSection(0, 0));
                RunUntil(() => Root.TopViewController is TwitterDetailView);

                var screen = UIKit.UIApplication.DescribeScreen();
                Assert.Contains("Our team at the harbour, watch the video", screen);
                Assert.Contains("@pelvedor", screen);
                Assert.Contains("03-12-2026", screen);
                Assert.DoesNotContain("Version 2 is out", screen);

                var pan = Root.TopViewController.View.GestureRecognizers.OfType<UIKit.UIPanGestureRecognizer>().Single();
                pan.SetTranslation(new CoreGraphics.CGPoint(-120, 0), pan.View);
                pan.State = UIKit.UIGestureRecognizerState.Ended;
                RunUntil(() => UIKit.UIApplication.DescribeScreen().Contains("Version 2 is out"));
                Assert.DoesNotContain("Our team at the harbour", UIKit.UIApplication.DescribeScreen());
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", null);
            }
        }

        [Fact]
        public void The_follow_button_follows_the_account_with_the_devices_account_and_says_when_there_is_none_or_it_is_the_same()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", backend.BaseAddress.TrimEnd('/'));
            try
            {
                string FollowFrom(string account)
                {
                    Accounts.ACAccountStore.AddAccount("twitter", account);
                    Start(input: "tap More screens\ntap Twitter\n");
                    RunUntil(() => UIKit.UIApplication.DescribeScreen().Contains("Welcome to the new #pelvedor app"));
                    var table = All(Root.View).OfType<UIKit.UITableView>().First();
                    table.Source.RowSelected(table, Foundation.NSIndexPath.FromRowSection(0, 0));
                    All(Root.View).OfType<UIKit.UIButton>().Last(b => b.Title(UIKit.UIControlState.Normal) == "Volg Pelvedor").SendActionForControlEvents(UIKit.UIControlEvent.TouchUpInside);
                    RunUntil(() => UIKit.UIApplication.DescribeScreen().Contains("Wilt u volgen?") || UIKit.UIApplication.DescribeScreen().Contains("Account toegang"));
                    var yes = All(Root.View.Window).OfType<UIKit.UIButton>().LastOrDefault(b => b.Title(UIKit.UIControlState.Normal) == "Ja, volg ik");
                    yes?.SendActionForControlEvents(UIKit.UIControlEvent.TouchUpInside);
                    // The device's accounts are offered in a sheet: the account is chosen.
                    RunUntil(() => yes == null || All(Root.View.Window).OfType<UIKit.UIActionSheet>().Any());
                    All(Root.View.Window).OfType<UIKit.UIButton>().FirstOrDefault(b => yes != null && b.Title(UIKit.UIControlState.Normal) == account)?.SendActionForControlEvents(UIKit.UIControlEvent.TouchUpInside);
                    RunUntil(() => All(Root.View.Window).OfType<UIKit.UIAlertView>().Any() || yes == null);
                    return UIKit.UIApplication.DescribeScreen();
                }

                Assert.Contains("geen toegang tot het Twitter account", FollowFrom(null));
                Assert.DoesNotContain("Volgen is gelukt!", UIKit.UIApplication.DescribeScreen());

                Assert.Contains("Volgen is gelukt!", FollowFrom("quietuser"));
                var follows = System.Xml.Linq.XElement.Load(System.IO.Path.Combine(backend.DataFolder, "twitter", "follows.xml"));
                Assert.Contains(follows.Elements("follow"), f => (string)f.Attribute("source") == "quietuser" && (string)f.Attribute("target") == "pelvedor");

                // Following oneself is refused with the code's own message.
                Assert.Contains("U kunt niet uw eigen accounts volgen", FollowFrom("pelvedor"));
            }
            finally
            {
                Accounts.ACAccountStore.AddAccount("twitter", null);
                System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", null);
            }
        }

        [Fact]
        public void The_timeline_connector_loads_the_items_user_timeline_newest_first()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", backend.BaseAddress.TrimEnd('/'));
            try
            {
                Start();
                // The connector registered for the Twitter widget's display 1 ("timeline") loads the item's User.
                var connector = (DataConnector<TwitterDataUserManager>)Activator.CreateInstance(Widget.GetDataConnectorType("Twitter", 1), true);
                connector.ApplicationItem = new ApplicationItem { Id = Guid.NewGuid(), Name = "Timeline", Widget = "Twitter" };
                connector.ApplicationItem["User"] = "pelvedor";
                connector.InitializeDataSource();
                var manager = connector.DataSource;
                RunUntil(() => manager.TimeLine.Count > 0 && !manager.IsUpdateing);

                Assert.Equal(new long[] { 5005, 5003, 5001 }, manager.TimeLine.Select(t => t.Id));
                Assert.All(manager.TimeLine, t => Assert.Equal("@pelvedor", ((ITweet)t).UserNameLabel));

                int completions = 0;
                manager.OnUpdateCompleted += sender => completions++;
                manager.RefreshData();
                RunUntil(() => completions > 0);
                Assert.Equal(3, manager.TimeLine.Count);

                // Without the backend a refresh reports the failure, not an empty timeline.
                backend.Stop();
                object failure = null;
                manager.OnUpdateFailed += (sender, error, request) => failure = error;
                manager.RefreshData();
                RunUntil(() => failure != null || completions > 1);
                Assert.NotNull(failure);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", null);
            }
        }

        [Fact]
        public void The_multiple_users_connector_merges_their_timelines_kept_to_the_filter_word()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", backend.BaseAddress.TrimEnd('/'));
            try
            {
                Start();
                var connector = (DataConnector<ITwitterDataSource>)Activator.CreateInstance(Widget.GetDataConnectorType("Twitter", 3), true);
                connector.ApplicationItem = new ApplicationItem { Id = Guid.NewGuid(), Name = "Harbour", Widget = "Twitter" };
                connector.ApplicationItem["User"] = "pelvedor,harbourcafe";
                connector.ApplicationItem["HashTags"] = " #Pelvedor ";
                connector.InitializeDataSource();
                var source = (TwitterDataUseUsersAsFilterManager)connector.DataSource;
                RunUntil(() => source.TimeLine.Count == 3);

                // Both users' tweets with the word, whatever its case, and no other.
                Assert.Equal(new long[] { 5001, 5004, 5005 }, source.TimeLine.Select(t => t.ID).OrderBy(i => i));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", null);
            }
        }
    }
}
