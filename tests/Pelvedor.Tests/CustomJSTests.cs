using System;
using System.IO;
using System.Net;
using System.Text;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class CustomJSTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, StringSplitOptions.None);

        [Fact]
        public void The_items_page_comes_from_the_local_server_and_its_call_reaches_the_app()
        {
            var screens = Screens(Start(input: "tap More screens\ntap Custom page\nlink Say hello\n"));

            Assert.Contains("WKWebView (0, 0, 375, 667) text=\"Harbour app A page of our own. Say hello", screens[2]);
            Assert.Contains("title=\"Custom page\"", screens[2]);
            // The page's pelvedor/alert call is answered and the app shows the message.
            Assert.Contains("UIAlertView", screens[3]);
            Assert.Contains("text=\"Hello from the page\"", screens[3]);
        }

        static HttpStatusCode Status(Func<HttpWebResponse> request, out string body)
        {
            HttpWebResponse response;
            try {
                response = request();
            } catch (WebException e) {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                body = reader.ReadToEnd();
            return response.StatusCode;
        }

        [Fact]
        public void A_file_the_server_does_not_hold_is_not_found()
        {
            var server = new LocalWebServer(0, true);
            try {
                server.Add("index.html", Encoding.UTF8.GetBytes("<p>here</p>"));
                string body;
                var request = WebRequest.CreateHttp("http://localhost:" + server.Port + "/missing.html");
                Assert.Equal(HttpStatusCode.NotFound, Status(() => (HttpWebResponse)request.GetResponse(), out body));
                Assert.Equal("", body);

                request = WebRequest.CreateHttp("http://localhost:" + server.Port + "/index.html");
                Assert.Equal(HttpStatusCode.OK, Status(() => (HttpWebResponse)request.GetResponse(), out body));
                Assert.Equal("<p>here</p>", body);
            } finally {
                server.Stop();
            }
        }

        [Fact]
        public void A_preflight_allows_only_the_servers_own_pages()
        {
            var server = new LocalWebServer(0, true);
            try {
                var request = WebRequest.CreateHttp("http://localhost:" + server.Port + "/table/Orders");
                request.Method = "OPTIONS";
                using (var response = (HttpWebResponse)request.GetResponse())
                    Assert.Equal("http://localhost:" + server.Port, response.Headers["Access-Control-Allow-Origin"]);
            } finally {
                server.Stop();
            }
        }

        [Fact]
        public void A_post_without_content_is_refused_in_the_answer()
        {
            var server = new LocalWebServer(0, true);
            try {
                var request = WebRequest.CreateHttp("http://localhost:" + server.Port + "/table/Orders");
                request.Method = "POST";
                request.ContentLength = 0;
                string body;
                Status(() => (HttpWebResponse)request.GetResponse(), out body);
                Assert.Equal("{\"Status\":401,\"Data\":{\"Message\":\"no content\"},\"Success\":false}", body);
            } finally {
                server.Stop();
            }
        }
    }
}
