using System;
using System.IO;
using System.Linq;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class TwitterSearchTests
    {
        [Fact]
        public void A_hashtag_search_gets_an_app_only_token_and_lists_the_matching_tweets_newest_first()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", backend.BaseAddress.TrimEnd('/'));
            try
            {
                Start();
                var manager = new TwitterDataHashtagManager("#pelvedor");
                bool done = false, failed = false;
                manager.OnUpdateCompleted += sender => done = true;
                manager.OnUpdateFailed += (sender, error, request) => failed = true;

                manager.Update();
                RunUntil(() => done || failed);

                Assert.True(done);
                var tweets = manager.Hashlist.Results;
                Assert.NotEmpty(tweets);
                Assert.All(tweets, t => Assert.Contains("#pelvedor", ((ITweet)t).Text, StringComparison.OrdinalIgnoreCase));
                Assert.Equal(tweets.Select(t => t.Id).OrderByDescending(id => id), tweets.Select(t => t.Id));
                Assert.Equal("@pelvedor", ((ITweet)tweets.Last()).UserNameLabel);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", null);
            }
        }

        [Fact]
        public void A_search_with_more_results_than_a_page_follows_next_results_until_the_last_page()
        {
            var backend = StartBackend();
            var tweets = System.Xml.Linq.XElement.Load(Path.Combine(backend.DataFolder, "twitter", "tweets.xml"));
            for (int i = 1; i <= 45; i++)
                tweets.Add(new System.Xml.Linq.XElement("tweet", new System.Xml.Linq.XAttribute("id", 9000 + i), new System.Xml.Linq.XAttribute("user", "pelvedor"),
                    new System.Xml.Linq.XAttribute("created_at", "2026-12-03T10:00:00Z"), new System.Xml.Linq.XElement("text", "Harbour day " + i + " #harbourday")));
            tweets.Save(Path.Combine(backend.DataFolder, "twitter", "tweets.xml"));
            System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", backend.BaseAddress.TrimEnd('/'));
            try
            {
                Start();
                // The connector registered for the Twitter widget's display 2 ("hash") makes the search of the item's Hashtag.
                var connector = (DataConnector<ITwitterDataSource>)Activator.CreateInstance(Widget.GetDataConnectorType("Twitter", 2), true);
                connector.ApplicationItem = new ApplicationItem { Id = Guid.NewGuid(), Name = "Harbour day", Widget = "Twitter" };
                connector.ApplicationItem["Hashtag"] = "#harbourday";
                connector.InitializeDataSource();
                var source = connector.DataSource;
                int completions = 0;
                source.OnUpdateCompleted += sender => completions++;

                source.Update();
                // The first page is reported when it arrives, the whole list when the last page has.
                RunUntil(() => completions >= 2);

                Assert.Equal(2, completions);
                var ids = ((TwitterDataHashtagManager)source).Hashlist.Results.Select(t => t.Id).ToList();
                Assert.Equal(Enumerable.Range(9001, 45).Select(i => (long)i).OrderByDescending(i => i), ids);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", null);
            }
        }

        [Fact]
        public void When_the_app_is_refused_a_token_the_search_opens_the_twitter_login()
        {
            var backend = StartBackend();
            File.WriteAllText(Path.Combine(backend.DataFolder, "twitter", "apps.xml"), "<apps><app key=\"another\" secret=\"app\" /></apps>");
            System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", backend.BaseAddress.TrimEnd('/'));
            try
            {
                Start();
                var manager = new TwitterDataHashtagManager("#pelvedor");
                bool done = false;
                manager.OnUpdateCompleted += sender => done = true;

                manager.Update();
                RunUntil(() => Root.PresentedViewController != null);

                var login = ((UINavigationController)Root.PresentedViewController).TopViewController;
                Assert.IsType<GenericWebViewController>(login);
                Assert.Equal("Login to Twitter", login.Title);
                var web = All(login.View).OfType<UIWebView>().Single();
                Assert.Equal(backend.BaseAddress + "oauth/authorize", web.Request.Url.AbsoluteString);
                Assert.False(done);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_TWITTER_URL", null);
            }
        }
    }
}
