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
                manager.OnUpdateCompleted += (sender, error) => done = true;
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
                manager.OnUpdateCompleted += (sender, error) => done = true;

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
