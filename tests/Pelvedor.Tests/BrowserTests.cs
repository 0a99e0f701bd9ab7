using System;
using System.IO;
using System.Linq;
using UIKit;
using WebKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class BrowserTests
    {
        [Fact]
        public void The_in_app_browser_loads_the_items_address_above_its_toolbar()
        {
            var output = ProgramHost.Start(ProgramHost.CopySample("pelvedor-browser-"), input: "tap Reviews\n");

            var page = output.Substring(output.IndexOf("> tap Reviews", StringComparison.Ordinal));
            Assert.Contains("UIToolbar (0, 623, 375, 44)", page);
            Assert.Contains("WKWebView (0, -49, 375, 672) url=\"https://reviews.example.com/harbour-town\"", page);
        }

        [Fact]
        public void An_item_without_an_address_says_the_page_cannot_be_loaded()
        {
            var installation = ProgramHost.CopySample("pelvedor-browser-nourl-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace(" Url=\"https://reviews.example.com/harbour-town\"", ""));

            var output = ProgramHost.Start(installation, input: "tap Reviews\n");

            var page = output.Substring(output.IndexOf("> tap Reviews", StringComparison.Ordinal));
            Assert.Contains("text=\"Deze pagina is niet te laden, bekijk het later opnieuw\"", page);
            Assert.DoesNotContain("WKWebView", page);
        }

        [Fact]
        public void The_desktop_setting_of_the_items_definition_reaches_the_browser()
        {
            var installation = ProgramHost.CopySample("pelvedor-browser-desktop-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace(" Url=\"https://reviews.example.com/harbour-town\"", " Url=\"https://reviews.example.com/harbour-town\" mustForceDesktopVersion=\"true\""));

            ProgramHost.Start(installation, input: "tap Reviews\n");

            var browser = All(UIApplication.SharedApplication.KeyWindow).OfType<WKWebView>().Single();
            Assert.False(browser.ScrollView.Bounces);
        }
    }
}
