using System;
using System.Collections.Generic;
using System.Linq;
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
    

        static int Count(Action<LikeCommentCountDelegate> ask)
        {
            int? count = null;
            ask(n => count = n);
            RunUntil(() => count != null);
            return count.Value;
        }

        [Fact]
        public void The_Foto2_display_4_connector_gives_a_hashtags_photos_whose_likes_count_and_a_like_is_kept()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_INSTAGRAM_URL", backend.BaseAddress + "instagram/");
            Start();
            NSUserDefaults.StandardUserDefaults.SetString("demo-instagram-token", "InstagramAccessToken");
            try
            {
                var connector = (DataConnector<IDataSource>)Activator.CreateInstance(Widget.GetDataConnectorType("Foto2", 4), true);
                Assert.IsType<InstagramDataConnector>(connector);

                List<FotoProduct> photos = null;
                object error = null;
                InstagramDataConnector.Instance.GetListHashTagFeed(new List<string> { "pelvedor" }, (fotos, s) => photos = fotos, e => error = e);
                RunUntil(() => photos != null || error != null);
                Assert.Null(error);
                Assert.NotEmpty(photos);
                Assert.All(photos, p => Assert.Contains("#pelvedor", p.Caption));
                var first = photos.Single(p => p.Id == "901_501");
                Assert.Equal("https://instagram.example/m/901_501_640.jpg", first.ImageUrl);
                Assert.Equal(2, Count(first.LikeAndComment.LikeCount));

                bool liked = false;
                first.LikeAndComment.DoLike(null, (answer, done) => liked = !(answer is Exception));
                RunUntil(() => liked);
                Assert.Equal(3, Count(first.LikeAndComment.LikeCount));
                Assert.True(Count(first.LikeAndComment.CommentCount) >= 0);

                NSUserDefaults.StandardUserDefaults.RemoveObject("InstagramAccessToken");
                // Without a token the API refuses the count, which is then -1.
                Assert.Equal(-1, Count(first.LikeAndComment.LikeCount));
            }
            finally
            {
                NSUserDefaults.StandardUserDefaults.RemoveObject("InstagramAccessToken");
                TheApp.ClearInstance();
            }
        }

        [Fact]
        public void Without_a_token_a_hashtags_feed_is_refused_and_reported_as_an_error()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_INSTAGRAM_URL", backend.BaseAddress + "instagram/");
            Start();
            NSUserDefaults.StandardUserDefaults.RemoveObject("InstagramAccessToken");
            try
            {
                InstagramUserSelfRootObject feed = null;
                object error = null;
                InstagramDataConnector.Instance.GetHashTagFeed("zee", (obj, endpoint) => feed = obj, e => error = e);
                RunUntil(() => feed != null || error != null);

                Assert.Null(feed);
                Assert.IsType<System.Net.WebException>(error);
            }
            finally
            {
                TheApp.ClearInstance();
            }
        }
    }
}
