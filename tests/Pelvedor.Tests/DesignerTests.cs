using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using UIKit;
using WebKit;
using Xunit;

namespace Pelvedor.Tests
{
    /// <summary>
    /// The designer's live preview: the app asks the mobile web service's replacement for the designer's
    /// info and the open screen shows the item values the designer changed.
    /// </summary>
    public class DesignerTests
    {
        static string Page() => string.Join(" ", ProgramHost.All(UIApplication.SharedApplication.KeyWindow).OfType<WKWebView>().Select(w => w.PageText));

        static string DesignerInfo(string html) =>
            "<DesignerInfo><ItemProperties><Item>Info</Item><Property>Html</Property><Value>" + WebUtility.HtmlEncode(html) + "</Value></ItemProperties></DesignerInfo>";

        [Fact]
        public void A_change_of_an_item_in_the_designer_shows_on_the_open_screen()
        {
            var backend = ProgramHost.StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_MOBILE_URL", backend.BaseAddress + "mobileWebservice.asmx");
            System.Environment.SetEnvironmentVariable("PELVEDOR_DESIGNER", "true");
            try
            {
                ProgramHost.Start(input: "tap More screens\ntap Information\n");
                ProgramHost.RunUntil(() => Page().Contains("Saturday, 10:00 to 14:00"));
                Assert.Contains("Saturday, 10:00 to 14:00", Page());
                Assert.Equal(new[] { "Informatie", "DataList" }, MitaDexManager.Backbone.LoginManager.DesignerManager.WidgetDefinitions.Keys);

                File.WriteAllText(Path.Combine(backend.DataFolder, "designer", "DesignerInfo.xml"), DesignerInfo("<h1>Closed</h1><p>Closed for the holidays.</p>"));
                ProgramHost.RunUntil(() => Page().Contains("Closed for the holidays."));

                Assert.Equal("[image info.png] Closed Closed for the holidays.", Page());
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_DESIGNER", null);
                System.Environment.SetEnvironmentVariable("PELVEDOR_MOBILE_URL", null);
            }
        }

        [Fact]
        public void Without_the_designer_s_service_the_preview_shows_the_app_as_installed()
        {
            ProgramHost.StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_MOBILE_URL", "http://127.0.0.1:1/mobileWebservice.asmx");
            System.Environment.SetEnvironmentVariable("PELVEDOR_DESIGNER", "true");
            try
            {
                var output = ProgramHost.Start(input: "tap More screens\ntap Information\n");

                Assert.Contains("text=\"[image info.png] Opening hours Monday to Friday, 9:00 to 17:00. Route\"", output.Substring(output.IndexOf("> tap Information", StringComparison.Ordinal)));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_DESIGNER", null);
                System.Environment.SetEnvironmentVariable("PELVEDOR_MOBILE_URL", null);
            }
        }

        [Fact]
        public void The_mobile_web_service_refuses_what_is_not_a_call_it_serves()
        {
            var backend = ProgramHost.StartBackend();
            var url = backend.BaseAddress + "mobileWebservice.asmx";
            using (var client = new WebClient())
            {
                client.Headers["SOAPAction"] = "\"http://tempuri.org/Login\"";
                var envelope = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><Login xmlns=\"http://tempuri.org/\" /></soap:Body></soap:Envelope>";
                var unknown = Assert.Throws<WebException>(() => client.UploadData(url, Encoding.UTF8.GetBytes(envelope)));
                Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)unknown.Response).StatusCode);
                Assert.Contains("Unknown operation Login", new StreamReader(unknown.Response.GetResponseStream()).ReadToEnd());

                var notSoap = Assert.Throws<WebException>(() => client.UploadData(url, Encoding.UTF8.GetBytes("GetDesignerInfo")));
                Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)notSoap.Response).StatusCode);
            }
        }
    }
}
