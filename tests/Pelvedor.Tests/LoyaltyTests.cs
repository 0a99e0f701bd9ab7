using System;
using System.Linq;
using Pelvedor.Widgets;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class LoyaltyTests
    {
        // The loyalty page is a tab page: the screen of the tab shown.
        static UIViewController Tab => ((TabbarController)Root.TopViewController).CurrentActiveViewController;

        [Fact]
        public void The_card_screen_shows_the_signed_in_users_card()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-loyalty-"), input: "tap Log in\ntype name@example.com=demo@example.com\ntype Password=demo123\ntap Login\ntap Loyalty card\ntap My card\n");

            var screen = output.Substring(output.IndexOf("> tap My card", StringComparison.Ordinal));
            Assert.Contains("text=\"120 points\"", screen);
            Assert.Contains("image=\"CRD-1001\"", screen);
            Assert.DoesNotContain("Login or register", screen);
        }

        [Fact]
        public void The_card_screen_shows_a_scanned_card_with_its_holder_points_and_qr_code()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-loyalty-"), input: "tap Loyalty card\ntap My card\nscan CRD-1002\n");
            Assert.IsType<CCCardController>(Tab);

            var screen = output.Substring(output.IndexOf("> scan CRD-1002", StringComparison.Ordinal));
            Assert.Contains("text=\"Blocked User\"", screen);
            Assert.Contains("text=\"10 points\"", screen);
            Assert.Contains("image=\"CRD-1002\"", screen);
        }

        [Fact]
        public void Rewards_list_the_campaigns_with_cost_and_stock()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-loyalty-"), input: "tap Loyalty card\ntap Rewards\n");
            var list = Assert.IsType<CCRewardsController>(Tab);
            Assert.Equal(3, list.TableView.NumberOfRowsInSection(0));

            var screen = output.Substring(output.IndexOf("> tap Rewards", StringComparison.Ordinal));
            var coffee = screen.IndexOf("text=\"Free coffee\"", StringComparison.Ordinal);
            Assert.True(coffee > 0);
            Assert.Contains("text=\"50\"", screen.Substring(coffee, 400));
            Assert.Contains("text=\"5\"", screen.Substring(coffee, 400));
        }

        [Fact]
        public void A_reward_opens_one_detail_with_its_name_and_cost()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-loyalty-"), input: "tap Loyalty card\ntap Rewards\ntap Free coffee\nback\n");

            var start = output.IndexOf("> tap Free coffee", StringComparison.Ordinal);
            var detail = output.Substring(start, output.IndexOf("> back", StringComparison.Ordinal) - start);
            Assert.Contains("text=\"Free coffee\"", detail);
            Assert.Contains("text=\"50\"", detail);
            // Back from the detail is the list again, not a second screen of the row.
            Assert.IsType<CCRewardsController>(Tab);
        }

        [Fact]
        public void Administration_lists_the_registered_customers_highest_value_first_and_exports_them()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-loyalty-"), input: "tap Loyalty card\ntap Registered customers\ntap Export\ntap Yes\n");
            var list = Assert.IsType<CCAdministrationController>(Tab);
            Assert.Equal(2, list.TableView.NumberOfRowsInSection(0));

            var screen = output.Substring(output.IndexOf("> tap Registered customers", StringComparison.Ordinal));
            Assert.True(screen.IndexOf("text=\"Demo User\"", StringComparison.Ordinal) < screen.IndexOf("text=\"Blocked User\"", StringComparison.Ordinal));
            Assert.Contains("text=\"120\"", screen);
            // The export is fetched, then handed to the device's mail (a device without a mail account: a mailto: link).
            RunUntil(() => UIApplication.SharedApplication.OpenedUrls.Any(u => u.AbsoluteString.StartsWith("mailto:")));
            Assert.Contains(UIApplication.SharedApplication.OpenedUrls, u => u.AbsoluteString.StartsWith("mailto:"));
        }

        [Fact]
        public void Redeeming_a_reward_shows_its_qr_code_and_lowers_points_and_stock_without_enough_points_it_is_refused()
        {
            var backend = StartBackend();
            var signIn = "tap Log in\ntype name@example.com=demo@example.com\ntype Password=demo123\ntap Login\ntap Loyalty card\ntap Rewards\n";
            var output = Start(CopySample("pelvedor-loyalty-"), input: signIn + "tap Free coffee\ntap Redeem\n");
            Assert.IsType<CCRewardQRCodeController>(Root.TopViewController);
            Assert.Contains("image=\"50\"", output.Substring(output.IndexOf("> tap Redeem", StringComparison.Ordinal)));
            var data = System.IO.File.ReadAllText(System.IO.Path.Combine(backend.DataFolder, "loyalty", "Loyalty.xml"));
            Assert.Contains("<Points>70</Points>", data);
            Assert.Contains("<Stock>4</Stock>", data);

            output = Start(CopySample("pelvedor-loyalty-"), input: signIn + "tap Lunch for two\ntap Redeem\n");
            Assert.IsType<CCRewardDetailsController>(Root.TopViewController);
            Assert.Contains("text=\"Not enough points\"", output.Substring(output.IndexOf("> tap Redeem", StringComparison.Ordinal)));
        }

        [Fact]
        public void Registration_with_the_terms_is_confirmed_by_the_mailed_code_and_a_wrong_code_is_refused()
        {
            var backend = StartBackend();
            var mail = System.IO.Path.Combine(backend.DataFolder, "loyalty", "mail", "new@example.com.txt");
            var register = "tap Log in\ntap Register\ntap I accept the terms and conditions\nback\ntype Full name=New Customer\n"
                + "type E-mail address=new@example.com\ntype Password=secret123\ntoggle\ntap Next\n";
            var output = Start(CopySample("pelvedor-loyalty-"), input: register + "type Confirmation code=000000\ntap Next\n");
            Assert.Contains("text=\"Points are personal", output.Substring(output.IndexOf("> tap I accept", StringComparison.Ordinal)));
            Assert.Contains("text=\"The confirmation code is not right.\"", output.Substring(output.LastIndexOf("> tap Next", StringComparison.Ordinal)));

            // The code is read from the mail once the registration has sent it.
            var lines = (register + "type Confirmation code={code}\ntap Next\n").Split('\n');
            Start(CopySample("pelvedor-loyalty-"), reader: new MailReader(lines, mail));
            RunUntil(() => System.IO.File.ReadAllText(System.IO.Path.Combine(backend.DataFolder, "loyalty", "Loyalty.xml")).Contains("new@example.com"));
            Assert.Contains("<Email>new@example.com</Email>", System.IO.File.ReadAllText(System.IO.Path.Combine(backend.DataFolder, "loyalty", "Loyalty.xml")));
        }

        [Fact]
        public void The_shop_stock_lists_and_fills_the_devices_loyalty_store_which_the_rewards_recount()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-loyalty-"), input: "tap Loyalty card\ntap Shop stock\ntap Rewards\n");
            var stock = output.Substring(output.IndexOf("> tap Shop stock", StringComparison.Ordinal));
            Assert.Contains("text=\"Tote bag\"", stock.Substring(0, stock.IndexOf("> tap Rewards", StringComparison.Ordinal)));
            var store = new System.Data.DataSet();
            store.ReadXml(System.IO.Path.Combine(Pelvedor.Services.ContextService.Context.CacheLocation, "Storage.xml"), System.Data.XmlReadMode.ReadSchema);
            Assert.Equal(7, store.Tables["CampaignRewardsForLocation"].Rows.Count);
            var coffee = store.Tables["Campaign"].Rows.Cast<System.Data.DataRow>().Single(r => (string)r["Name"] == "Free coffee");
            Assert.Equal(5, coffee["AvailableCount"]);
        }

        sealed class MailReader : System.IO.TextReader
        {
            readonly string[] lines;
            readonly string mail;
            int next;

            public MailReader(string[] lines, string mail) { this.lines = lines; this.mail = mail; }

            public override string ReadLine()
            {
                if (next >= lines.Length)
                    return null;
                var line = lines[next++];
                return line.Contains("{code}") ? line.Replace("{code}", System.IO.File.ReadAllText(mail).Split(':')[1].Trim()) : line;
            }
        }
    }
}
