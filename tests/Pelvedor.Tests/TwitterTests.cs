using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Accounts;
using UIKit;
using Xunit;

namespace Pelvedor.Tests
{
    public class TwitterTests
    {
        static string Call(Servers.Server server, string method, string path, string authorization, out HttpStatusCode status, string form = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(server.BaseAddress.TrimEnd('/') + path);
            request.Method = method;
            if (authorization != null)
                request.Headers[HttpRequestHeader.Authorization] = authorization;
            if (method == "POST")
            {
                var body = Encoding.UTF8.GetBytes(form ?? "");
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                status = response.StatusCode;
                return reader.ReadToEnd();
            }
        }

        static string Bearer(Servers.Server server)
        {
            HttpStatusCode status;
            var basic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("YOUR_CONSUMER_KEY:YOUR_CONSUMER_SECRET"));
            var answer = Call(server, "POST", "/oauth2/token", basic, out status, "grant_type=client_credentials");
            Assert.Equal(HttpStatusCode.OK, status);
            return "Bearer " + Newtonsoft.Json.Linq.JObject.Parse(answer).Value<string>("access_token");
        }

        [Fact]
        public void Reads_need_a_bearer_token_the_replacement_issued_for_the_apps_credentials()
        {
            var server = ProgramHost.StartBackend();
            HttpStatusCode status;

            Call(server, "GET", "/1.1/search/tweets.json?q=%23pelvedor", null, out status);
            Assert.Equal(HttpStatusCode.Unauthorized, status);
            Call(server, "GET", "/1.1/search/tweets.json?q=%23pelvedor", "Bearer made-up", out status);
            Assert.Equal(HttpStatusCode.Unauthorized, status);
            var wrong = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("YOUR_CONSUMER_KEY:wrong"));
            Call(server, "POST", "/oauth2/token", wrong, out status, "grant_type=client_credentials");
            Assert.Equal(HttpStatusCode.Forbidden, status);

            var answer = Call(server, "GET", "/1.1/search/tweets.json?q=%23pelvedor", Bearer(server), out status);
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal(3, Newtonsoft.Json.Linq.JObject.Parse(answer)["statuses"].Count());
        }

        [Fact]
        public void A_search_pages_newest_first_through_next_results_and_a_timeline_keeps_to_its_user_and_since_id()
        {
            var server = ProgramHost.StartBackend();
            var bearer = Bearer(server);
            HttpStatusCode status;

            var ids = new List<long>();
            var next = "?q=%23pelvedor&count=2";
            while (next != null)
            {
                var page = Newtonsoft.Json.Linq.JObject.Parse(Call(server, "GET", "/1.1/search/tweets.json" + next, bearer, out status));
                Assert.Equal(HttpStatusCode.OK, status);
                ids.AddRange(page["statuses"].Select(t => (long)t["id"]));
                next = (string)page["search_metadata"]["next_results"];
            }
            Assert.Equal(new long[] { 5005, 5004, 5001 }, ids);

            var timeline = Newtonsoft.Json.Linq.JArray.Parse(Call(server, "GET", "/1.1/statuses/user_timeline.json?screen_name=harbourcafe&since_id=5002", bearer, out status));
            Assert.Equal(new long[] { 5006, 5004 }, timeline.Select(t => (long)t["id"]));
            Assert.Equal("harbourcafe", (string)timeline[0]["user"]["screen_name"]);

            var none = Newtonsoft.Json.Linq.JArray.Parse(Call(server, "GET", "/1.1/statuses/user_timeline.json?screen_name=quietuser", bearer, out status));
            Assert.Empty(none);
            Call(server, "GET", "/1.1/statuses/user_timeline.json?screen_name=nobody", bearer, out status);
            Assert.Equal(HttpStatusCode.NotFound, status);
        }

        [Fact]
        public void Follows_and_favourites_need_a_signed_in_user_and_are_kept()
        {
            var server = ProgramHost.StartBackend();
            var bearer = Bearer(server);
            const string demo = "OAuth oauth_token=\"demo\"";
            HttpStatusCode status;

            // App-only access reads but does not act for a user.
            Call(server, "POST", "/1.1/friendships/create.json", bearer, out status, "screen_name=pelvedor");
            Assert.Equal(HttpStatusCode.Unauthorized, status);

            Call(server, "POST", "/1.1/friendships/create.json", demo, out status, "screen_name=pelvedor");
            Assert.Equal(HttpStatusCode.OK, status);
            var shown = Call(server, "GET", "/1.1/friendships/show.json?source_screen_name=demo&target_screen_name=pelvedor", bearer, out status);
            Assert.Contains("\"following\":true", shown);
            Assert.Contains(XElement.Load(Path.Combine(server.DataFolder, "twitter", "follows.xml")).Elements("follow"),
                f => (string)f.Attribute("source") == "demo" && (string)f.Attribute("target") == "pelvedor");
            Call(server, "POST", "/1.1/friendships/create.json", demo, out status, "screen_name=demo");
            Assert.Equal(HttpStatusCode.Forbidden, status);
            Call(server, "POST", "/1.1/friendships/destroy.json", demo, out status, "screen_name=pelvedor");
            Assert.Contains("\"following\":false", Call(server, "GET", "/1.1/friendships/show.json?source_screen_name=demo&target_screen_name=pelvedor", bearer, out status));

            var liked = Newtonsoft.Json.Linq.JObject.Parse(Call(server, "POST", "/1.1/favorites/create.json", demo, out status, "id=5001"));
            Assert.True((bool)liked["favorited"]);
            Call(server, "POST", "/1.1/favorites/create.json", demo, out status, "id=5001");
            Assert.Equal(HttpStatusCode.Forbidden, status);
            var read = Newtonsoft.Json.Linq.JObject.Parse(Call(server, "GET", "/1.1/statuses/show.json?id=5001", demo, out status));
            Assert.True((bool)read["favorited"]);
            Call(server, "POST", "/1.1/favorites/destroy.json", demo, out status, "id=5001");
            read = Newtonsoft.Json.Linq.JObject.Parse(Call(server, "GET", "/1.1/statuses/show.json?id=5001", demo, out status));
            Assert.False((bool)read["favorited"]);
        }

        [Fact]
        public void The_device_account_request_completes_only_when_a_twitter_account_is_named()
        {
            ProgramHost.Start();
            var twitter = SocialManager.AccountStore.FindAccountType(ACAccountType.Twitter);
            bool? granted = null;

            // A device with no account: the user is told, the request does not complete.
            SocialManager.AvailableAccountRequest(twitter, (ok, error) => granted = ok);
            ProgramHost.RunUntil(() => UIApplication.SharedApplication.KeyWindow.Subviews.OfType<UIAlertView>().Any());
            var alert = UIApplication.SharedApplication.KeyWindow.Subviews.OfType<UIAlertView>().Single();
            alert.DismissWithClickedButtonIndex(0, false);
            Assert.Null(granted);

            ACAccountStore.AddDeviceAccount(ACAccountType.Twitter, "demo");
            try
            {
                SocialManager.AvailableAccountRequest(twitter, (ok, error) => granted = ok);
                ProgramHost.RunUntil(() => granted != null);
                Assert.True(granted);
                Assert.Equal("demo", SocialManager.AccountStore.FindAccounts(twitter).Single().Username);
            }
            finally
            {
                ACAccountStore.AddDeviceAccount(ACAccountType.Twitter, null);
            }
        }
    }
}
