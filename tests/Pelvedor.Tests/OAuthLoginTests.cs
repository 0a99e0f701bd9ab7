using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Foundation;
using UIKit;
using Xunit;

namespace Pelvedor.Tests
{
    public class OAuthLoginTests
    {
        static string StartProvider(out Servers.Server backend)
        {
            backend = ProgramHost.StartBackend();
            var portal = System.Environment.GetEnvironmentVariable("PELVEDOR_PORTAL_URL");
            var oauth = portal.Substring(0, portal.Length - "webservice.svc/".Length) + "oauth/";
            System.Environment.SetEnvironmentVariable("PELVEDOR_OAUTH_URL", oauth);
            return oauth;
        }

        static UIView[] All(UIView view) => new[] { view }.Concat(view.Subviews.SelectMany(All)).ToArray();

        [Fact]
        public void Opening_the_log_in_gets_a_signed_request_token_and_opens_the_authorisation_page_with_it()
        {
            var oauth = StartProvider(out var backend);
            ProgramHost.Start(input: "tap OAuth log-in\n");
            ProgramHost.RunUntil(() => All(ProgramHost.Root.TopViewController.View).OfType<UIWebView>().Any());

            var web = All(ProgramHost.Root.TopViewController.View).OfType<UIWebView>().Single();
            var tokens = XElement.Load(Path.Combine(backend.DataFolder, "oauth", "request_tokens.xml")).Elements("token").ToList();
            var token = (string)Assert.Single(tokens).Attribute("token");
            Assert.Equal("pelvedor-sample", (string)tokens[0].Attribute("consumer"));
            Assert.StartsWith(oauth + "authorize?oauth_token=" + token + "&oauth_callback=", web.Request.Url.AbsoluteString);
        }

        [Fact]
        public void A_request_signed_with_the_wrong_consumer_secret_is_refused()
        {
            var oauth = StartProvider(out _);
            var request = new NSMutableUrlRequest(new NSUrl(oauth + "request_token"));

            var refused = new OAuthController().SubmitOAuthRequest(request, null, new HmacSigner("pelvedor-sample", "wrong-secret")).Result;
            var granted = new OAuthController().SubmitOAuthRequest(request, null, new HmacSigner("pelvedor-sample", "harbour-secret-42")).Result;

            Assert.Equal(401, refused.StatusCode);
            Assert.Empty(refused.Results);
            Assert.Equal(200, granted.StatusCode);
            Assert.Equal("true", granted.Results["oauth_callback_confirmed"]);
        }
    }
}
