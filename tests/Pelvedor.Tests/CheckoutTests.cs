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
    }
}
