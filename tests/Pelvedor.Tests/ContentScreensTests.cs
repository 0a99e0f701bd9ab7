using System;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class ContentScreensTests
    {
        static string After(string output, string command) => output.Substring(output.LastIndexOf("> " + command, StringComparison.Ordinal));

        [Fact]
        public void News_lists_the_backends_rows_and_a_row_opens_its_detail_which_swipes_to_the_next()
        {
            StartBackend();
            var output = Start(input: "tap Content and app screens\ntap News list\ntap The men's eight took the title by half a length.\nswipe left\n");

            Assert.Contains("The old swing bridge carries traffic again from Monday.", After(output, "tap News list"));
            var detail = After(output, "tap The men's");
            Assert.Contains("City rowing club wins regional final", detail.Substring(0, detail.IndexOf("> swipe", StringComparison.Ordinal)));
            Assert.Contains("Library extends its opening hours", After(output, "swipe left"));
        }

        [Fact]
        public void Settings_shows_the_users_and_the_apps_rows()
        {
            var output = After(Start(input: "tap Content and app screens\ntap Settings\n"), "tap Settings");

            Assert.Contains("text=\"Gebruiker\"", output);
            Assert.Contains("text=\"Versie\"", output);
        }

        [Fact]
        public void App_infos_Informatie_shows_the_debug_info_and_closes()
        {
            System.Log.Current = null; // as in a fresh process: the start sets it
            StartBackend();
            var output = Start(input: "tap Content and app screens\ntap App info\ntap Informatie\ntap SLUITEN\n");

            Assert.Contains("\"$Device\": \"iPhone\"", After(output, "tap Informatie"));
            Assert.DoesNotContain("\"$Device\"", After(output, "tap SLUITEN"));
        }

        [Fact]
        public void App_info_shows_its_buttons_and_opens_the_terms_page()
        {
            var output = Start(input: "tap Content and app screens\ntap App info\ntap Gebruiksvoorwaarden\n");

            Assert.Contains("text=\"Powered by PELVEDOR\"", After(output, "tap App info"));
            Assert.Contains("url=\"https://www.vendor.example/terms\"", After(output, "tap Gebruiksvoorwaarden"));
        }

        [Fact]
        public void Share_opens_the_share_sheet_showing_the_items_text_and_link_and_cancel_closes_it()
        {
            var output = Start(input: "tap Content and app screens\ntap Share this app\ntap Twitter\ntap Cancel\n");

            var sheet = After(output, "tap Twitter");
            Assert.Contains("text=\"Try the Harbour Town app\"", sheet);
            Assert.Contains("text=\"https://apps.example.com/harbour-town\"", sheet);
            Assert.DoesNotContain("Harbour Town app", After(output, "tap Cancel"));
            Assert.Null(Root.PresentedViewController);
        }

        [Fact]
        public void The_push_inbox_lists_the_messages_the_device_received()
        {
            var output = Start(CopySample("push-inbox-"), input: "push {\"data\":{\"alert\":\"Ferry times changed\"}}\npush {\"data\":{\"alert\":\"Market moved to the quay\"}}\ntap Content and app screens\ntap Push inbox\n");

            var inbox = After(output, "tap Push inbox");
            Assert.Contains("text=\"laden_meer\"", inbox);
            Assert.Contains("text=\"Ferry times changed\"", inbox);
        }

        [Fact]
        public void Contact_shows_the_items_contact_details()
        {
            var output = After(Start(input: "tap Content and app screens\ntap Contact details\n"), "tap Contact details");

            Assert.Contains("text=\"Quay 12, Harbour Town\"", output);
            Assert.Contains("text=\"info@example.com\"", output);
        }

        [Fact]
        public void Events_lists_the_places_events_from_last_fm_and_a_row_opens_one()
        {
            System.Environment.SetEnvironmentVariable("PELVEDOR_LASTFM_URL", StartBackend().BaseAddress + "2.0/");
            var output = Start(input: "tap Content and app screens\ntap Events\ntap Canal Organ Concert\n");

            var list = After(output, "tap Events");
            Assert.Contains("text=\"Harbour Jazz Night\"", list);
            Assert.DoesNotContain("Maas Festival", list);
            Assert.Contains("Organ music in the old church.", After(output, "tap Canal Organ Concert"));
        }

        [Fact]
        public void A_push_inbox_row_opens_its_message()
        {
            var output = Start(CopySample("push-open-"), input: "push {\"data\":{\"alert\":\"Ferry times changed\"}}\npush {\"data\":{\"alert\":\"Market moved\"}}\ntap Content and app screens\ntap Push inbox\ntap Ferry times changed\n");

            Assert.Contains("DWLabel (10, 10, 355, 21) text=\"Ferry times changed\"", After(output, "tap Ferry times changed"));
        }

        [Fact]
        public void A_cms_list_row_opens_the_cms_detail_with_its_fields()
        {
            StartBackend();
            var output = Start(input: "tap Content and app screens\ntap CMS list\ntap How do I sign in?\n");

            Assert.IsType<CMSDetailViewController>(Root.TopViewController);
            Assert.Contains("text=\"Open Log in from the start page and enter your e-mail address and password.\"", After(output, "tap How do I sign in?"));
        }

        [Fact]
        public void A_placeholder_in_the_cms_detail_template_shows_the_rows_field_of_that_name()
        {
            StartBackend();
            var installation = CopySample("pelvedor-cmsplaceholder-");
            var definition = System.IO.Path.Combine(installation, "SAMPLE", "application.xml");
            System.IO.File.WriteAllText(definition, System.IO.File.ReadAllText(definition).Replace("&lt;label field=&quot;Answer&quot; /&gt;", "{Answer}"));
            var output = Start(installation, input: "tap Content and app screens\ntap CMS list\ntap How do I sign in?\n");

            Assert.Contains("text=\"Open Log in from the start page and enter your e-mail address and password.\"", After(output, "tap How do I sign in?"));
        }
    }
}
