using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class CheckoutTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, System.StringSplitOptions.None);

        const string Contact = "tap Order by hand\ntype First name=Ann\ntype Last name=Lee\ntype E-mail=ann@example.com\ntype Phone=0612345678\n";

        [Fact]
        public void A_delivery_order_shows_its_summary_and_Confirm_sends_it_to_the_backend_and_thanks()
        {
            var backend = StartBackend();
            var posted = Path.Combine(backend.DataFolder, "posted", "InternalCheckoutManual.log");
            var output = Start(CopySample("pelvedor-cho-"), input: Contact
                + "pick Pickup=Delivery\ntype Address=Main street 1\ntype Postal code=1234 AB\ntype City=Utrecht\ntap Next\ntap Confirm\ntap OK\n");
            RunUntil(() => File.Exists(posted));

            var summary = Screens(output)[10];
            Assert.Contains("text=\"Ann Lee\"", summary);
            Assert.Contains("text=\"Main street 1, 1234 AB, Utrecht\"", summary);
            var order = JObject.Parse(File.ReadAllLines(posted).Single().Split('\t')[2]);
            Assert.Equal("Delivery", (string)order["Service"]);
            Assert.Equal("ann@example.com", (string)order["Email"]);
            Assert.Equal("Utrecht", (string)order["DeliveryAddress"]["City"]);
            var thanks = Screens(output)[11];
            Assert.Contains("text=\"Thank You\"", thanks);
            Assert.Contains("title=\"OK\"", thanks);
            Assert.DoesNotContain("title=\"Confirm\"", thanks);
            Assert.Contains("UINavigationBar (0, 20, 375, 44) title=\"Sample\"", Screens(output)[12]);
        }

        [Fact]
        public void A_delivery_without_an_address_is_refused_and_nothing_is_sent()
        {
            var backend = StartBackend();
            var output = Start(CopySample("pelvedor-choempty-"), input: Contact + "pick Pickup=Delivery\ntap Next\n");

            var last = Screens(output).Last();
            Assert.Contains("Please fill in Address.", last);
            Assert.Contains("title=\"Next\"", last);
            Assert.False(Directory.Exists(Path.Combine(backend.DataFolder, "posted")));
        }

        [Fact]
        public void A_pickup_order_needs_no_address_and_offers_the_items_timeslots()
        {
            var backend = StartBackend();
            var posted = Path.Combine(backend.DataFolder, "posted", "InternalCheckoutManual.log");
            Start(CopySample("pelvedor-chopickup-"), input: Contact + "pick Pickup time=Today 17:00-18:00\ntap Next\ntap Confirm\n");
            RunUntil(() => File.Exists(posted));

            var order = JObject.Parse(File.ReadAllLines(posted).Single().Split('\t')[2]);
            Assert.Equal("Pickup", (string)order["Service"]);
            Assert.Equal("Today 17:00-18:00", (string)order["PickupTimeslot"]);
            Assert.Null(order["DeliveryAddress"]);
        }

        static string[] Run(string input)
        {
            Pelvedor.Widgets.CHOController.ClearCurrentCart();
            return Start(input: "tap Shop\ntap Coffee beans\ntap plus.png\nback\n" + input).Split(new[] { "\n> " }, System.StringSplitOptions.None);
        }

        [Fact]
        public void The_cart_lists_its_lines_with_prices_and_the_total_with_tax()
        {
            var screens = Run("tap Mug\ntap plus.png\nback\ntap Shopping cart\n");

            Assert.Contains("text=\"Coffee beans\"", screens[8]);
            Assert.Contains("text=\"7.50\"", screens[8]);
            Assert.Contains("text=\"4.25\"", screens[8]);
            // (2 x 7.50 + 2 x 4.25) x 1.21
            Assert.Contains("title=\"Pay (€ 28,44)\"", screens[8]);
        }

        [Fact]
        public void A_lines_stepper_changes_its_amount_and_the_total_follows()
        {
            var screens = Run("tap Shopping cart\ntap Coffee beans\ntap plus.png\nback\n");

            Assert.Contains("title=\"Pay (€ 18,15)\"", screens[5]);
            Assert.Contains("text=\"3\"", screens[7]);
            // The line's page: its name, and the summary following the stepper (3 x 7.50).
            Assert.Matches("DWLabel \\([^)]*\\) text=\"Coffee beans\"", screens[7]);
            Assert.Contains("text=\"€ 22,50\"", screens[7]);
            Assert.Contains("title=\"Pay (€ 27,22)\"", screens[8]);
        }

        [Fact]
        public void Remove_drops_the_line()
        {
            var screens = Run("tap Shopping cart\ntap Coffee beans\ntap Remove\nback\n");

            Assert.Contains("text=\"Coffee beans\"", screens[5]);
            Assert.DoesNotContain("text=\"Coffee beans\"", screens[8]);
            Assert.Contains("title=\"Pay\"", screens[8]);
        }

        [Fact]
        public void Pay_goes_to_the_provider_whose_unpaid_answer_leaves_the_order_unpaid()
        {
            var screens = Run("tap Shopping cart\ntap Pay (€ 18,15)\ntap OK\n");

            Assert.Contains("UIAlertView", screens[6]);
            Assert.Contains("your order is not paid", screens[6]);
            Assert.Contains("text=\"Coffee beans\"", screens[7]);
        }

        [Fact]
        public void Pay_with_an_empty_cart_does_nothing()
        {
            Pelvedor.Widgets.CHOController.ClearCurrentCart();
            var screens = Start(input: "tap Shop\ntap Shopping cart\ntap Pay\n").Split(new[] { "\n> " }, System.StringSplitOptions.None);

            Assert.Contains("title=\"Pay\"", screens[3]);
            Assert.DoesNotContain("UIAlertView", screens[3]);
        }
    }
}
