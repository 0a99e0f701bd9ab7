using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UIKit;
using WebKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class SampleWidgetTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, StringSplitOptions.None);

        static WKWebView WebView(UIView view) => view as WKWebView ?? view.Subviews.Select(WebView).FirstOrDefault(w => w != null);

        [Fact]
        public void A_go_to_item_opens_the_item_it_names()
        {
            var output = Start(CopySample("pelvedor-goto-"), input: "tap More screens\ntap Go to About us\n");

            Assert.Contains("title=\"About us\"", Screens(output)[2]);
            Assert.IsType<InformationViewController>(Root.TopViewController);
            Assert.Equal("About", ((WidgetBase)Root.TopViewController).ApplicationItem.Name);
        }

        [Fact]
        public void An_information_page_shows_its_html_and_image_and_a_link_in_it_opens_as_the_apps_links()
        {
            var output = Start(CopySample("pelvedor-html-"), input: "tap More screens\ntap Information\nlink Route\n");

            Assert.Contains("text=\"[image info.png] Opening hours Monday to Friday, 9:00 to 17:00. Route\"", Screens(output)[2]);
            // The link went to the app, which opens it in its browser (the WebPage widget), not into the page's web view.
            Assert.Contains("url=\"https://example.com/route\"", Screens(output)[3]);
            Assert.IsType<LinkViewController>(Root.TopViewController);
        }

        [Fact]
        public void A_live_update_of_the_items_html_replaces_the_page()
        {
            Start(CopySample("pelvedor-htmlupdate-"), input: "tap More screens\ntap Information\n");
            var page = (InformationViewController)Root.TopViewController;

            page.ApplicationItem["Html"] = "<p>Closed today</p>";
            page.PerformUpdate(page.ApplicationItem, new PropertyBag { { "Html", "<p>Closed today</p>" } });

            Assert.Equal("[image info.png] Closed today", WebView(page.View).PageText);
        }

        [Fact]
        public void The_newsletter_subscribes_and_unsubscribes_an_address_at_mailchimp()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_MAILCHIMP_URL", backend.BaseAddress + "3.0");
            try
            {
                Start(CopySample("pelvedor-newsletter-"), input: "tap More screens\ntap Newsletter\ntype Email address=New@Example.com\ntap Subscribe\n");
                RunUntil(() => Status(backend, "New@Example.com") == "subscribed");
                Start(CopySample("pelvedor-newsletter-"), input: "tap More screens\ntap Newsletter\ntype Email address=reader@example.com\ntap Unsubscribe\n");
                RunUntil(() => Status(backend, "reader@example.com") == "unsubscribed");

                Assert.Equal("subscribed", Status(backend, "New@Example.com"));
                Assert.Equal("unsubscribed", Status(backend, "reader@example.com"));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_MAILCHIMP_URL", null);
            }
        }

        static string Status(Servers.Server backend, string email)
        {
            var lists = XDocument.Load(Path.Combine(backend.DataFolder, "mailchimp", "lists.xml"));
            return (string)lists.Descendants("member").FirstOrDefault(m => (string)m.Attribute("email") == email)?.Attribute("status");
        }

        [Fact]
        public void The_newsletter_refuses_a_malformed_address_and_sends_nothing()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_MAILCHIMP_URL", backend.BaseAddress + "3.0");
            try
            {
                var output = Start(CopySample("pelvedor-newsletterbad-"), input: "tap More screens\ntap Newsletter\ntype Email address=someone@example\ntap Subscribe\n");

                Assert.Contains("text=\"Enter a valid email address.\"", Screens(output)[4]);
                Assert.Single(XDocument.Load(Path.Combine(backend.DataFolder, "mailchimp", "lists.xml")).Descendants("member"));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_MAILCHIMP_URL", null);
            }
        }
    


        static T Shown<T>() where T : UIView => All(UIApplication.SharedApplication.KeyWindow).OfType<T>().FirstOrDefault();

        [Fact]
        public void A_data_list_map_pins_the_backends_rows_at_their_coordinates()
        {
            StartBackend();
            Start(CopySample("pelvedor-placesmap-"), input: "tap More screens\ntap Places on a map\n");
            RunUntil(() => Shown<MapKit.MKMapView>()?.Annotations.Length == 3);

            Assert.Contains("pins=\"52.3731,4.8922|52.4633,4.5563|52.36,4.8852\"", UIApplication.DescribeScreen());
            Assert.IsType<Widgets.DLController>(Root.TopViewController);

            // With a distance set, each pin stands that far (distance / 1000 radians) north of its row.
            Foundation.NSUserDefaults.StandardUserDefaults.SetFloat(10, "DistanceFromLocation");
            try
            {
                Start(CopySample("pelvedor-placesmapdistance-"), input: "tap More screens\ntap Places on a map\n");
                RunUntil(() => Shown<MapKit.MKMapView>()?.Annotations.Length == 3);
                Assert.Equal(52.3731 + 0.01 * 180 / Math.PI, ((MapKit.MKAnnotation)Shown<MapKit.MKMapView>().Annotations[0]).Coordinate.Latitude, 4);
            }
            finally
            {
                Foundation.NSUserDefaults.StandardUserDefaults.RemoveObject("DistanceFromLocation");
            }
        }

        [Fact]
        public void A_data_list_calendar_marks_the_days_the_backends_rows_start()
        {
            StartBackend();
            Start(CopySample("pelvedor-placescalendar-"), input: "tap More screens\ntap Places by date\n");
            RunUntil(() => Shown<DWCalendarView>()?.MarkedDays?.Length == 3);

            Assert.Equal(new[] { 15, 17, 22 }, Shown<DWCalendarView>().MarkedDays.Select(d => d.Day));
        }

        [Fact]
        public void A_data_list_graph_gets_the_backends_rows()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-placesgraph-"), input: "tap More screens\ntap Places in a graph\n");
            RunUntil(() => Shown<Widgets.DataList.DLGraphControl>()?.DataSource?.VisibleData?.Count == 3);

            Assert.Equal(new[] { "Harbour hall", "Old lighthouse", "City museum" }, Shown<Widgets.DataList.DLGraphControl>().DataSource.VisibleData.Select(r => r.Name));
            Assert.Contains("title=\"Change chart type\"", Screens(output)[2]);
        }
    

        [Fact]
        public void A_list_with_a_tab_header_shows_the_backends_rows_under_its_first_tab()
        {
            StartBackend();
            Start(CopySample("pelvedor-placestabs-"), input: "tap More screens\ntap Places with a header\n");
            RunUntil(() => UIApplication.DescribeScreen().Contains("text=\"City museum\""));

            var screen = UIApplication.DescribeScreen();
            Assert.Contains("title=\"About the places\"", screen);
            Assert.Contains("text=\"Harbour hall\"", screen);
            Assert.IsType<TabMenuHeader>(Root.TopViewController);
        }

        [Fact]
        public void Mail_on_a_device_without_a_mail_account_says_so_and_closes()
        {
            var output = Start(CopySample("pelvedor-mail-"), input: "tap More screens\ntap Mail us\ntap OK\n");

            var screens = Screens(output);
            Assert.Contains("text=\"This device cannot send mail: no mail account is set up.\"", screens[2]);
            Assert.Contains("title=\"More screens\"", screens[3]);
            Assert.IsNotType<DWMailComposerViewController>(Root.TopViewController);
        }
    

        [Fact]
        public void The_location_map_follows_the_devices_fix()
        {
            try
            {
                var output = Start(CopySample("pelvedor-location-"), input: "tap More screens\ntap Where am I\nlocation 52.37,4.89\n");

                var screens = Screens(output);
                Assert.DoesNotContain("you=", screens[2]);
                Assert.Contains("you=\"52.37,4.89\"", screens[3]);
                var map = Shown<MapKit.MKMapView>();
                Assert.Equal(52.37, map.CenterCoordinate.Latitude, 6);
                Assert.Equal(4.89, map.CenterCoordinate.Longitude, 6);
            }
            finally
            {
                CoreLocation.CLLocationManager.SetDeviceLocation(null);
            }
        }
    

        [Fact]
        public void The_food_menu_lists_the_backends_dishes_and_a_dish_shows_its_price()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-food-"), input: "tap More screens\ntap Order food\ntap Fish and chips\n");

            var screens = Screens(output);
            Assert.Contains("text=\"Tomato soup\"", screens[2]);
            Assert.Contains("text=\"Apple pie\"", screens[2]);
            Assert.IsType<Widgets.FoodOrdering.FoodOrderingMenuListController>(Root.ViewControllers[Root.ViewControllers.Length - 2]);
            Assert.Contains("text=\"12.50\"", screens[3]);
        }
    
        [Fact]
        public void The_google_plus_page_lists_the_backends_posts_and_a_post_opens_with_its_author()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-gplus-"), input: "tap More screens\ntap Google+ posts\ntap Summer opening hours\n");

            var screens = Screens(output);
            Assert.Contains("text=\"Harbour festival\"", screens[2]);
            Assert.Contains("text=\"From July we are open until 20:00 on weekdays.\"", screens[2]);
            Assert.IsType<Widgets.GooglePlus.GooglePlusListController>(Root.ViewControllers[Root.ViewControllers.Length - 2]);
            Assert.Contains("text=\"Pelvedor Harbour\"", screens[3]);
        }
    }
}
