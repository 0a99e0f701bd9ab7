using System;
using System.Linq;
using Accounts;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class SalesforceTests
    {
        const string OpenAccounts = "tap More screens\ntap Salesforce accounts\n";

        /// <summary>
        /// The replacement's address is the sign-in's; no sign-in is kept from an earlier run.
        /// </summary>
        static Servers.Server StartSalesforce()
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_SALESFORCE_URL", backend.BaseAddress);
            SFServiceProvider.SaveAuthorizationParamters(null);
            return backend;
        }

        [Fact]
        public void The_query_screen_signs_in_with_the_devices_account_and_shows_a_row_for_each_account_record()
        {
            StartSalesforce();
            ACAccountStore.AddAccount("salesforce", "demo@pelvedor.example:demo123");
            try
            {
                Start(CopySample("pelvedor-salesforce-"), input: OpenAccounts);
                var screen = Assert.IsType<SFObjectController>(Root.TopViewController);
                RunUntil(() => screen.TableView.NumberOfRowsInSection(0) == 2);

                var connector = (Pelvedor.ApplicationManager.Events.SFDataConnector)((SFModuleConfiguration)screen.ApplicationItem.ModuleConfiguration).Connection.Provider.ActiveDataConnector;
                Assert.Equal(new[] { "Harbour Ferries", "Northern Road Records" }, connector.CurrentDataSource.TypedObject.Select(r => (string)r["Account Name"]));
                Assert.Equal(2, connector.Data.Body.Records.Count);
                var describe = UIApplication.DescribeScreen();
                Assert.Contains("text=\"+31 10 555 0101\"", describe);
                Assert.DoesNotContain("text=\"Phone\"", describe);
                Assert.DoesNotContain("YOU NEED TO LOG INTO SALESFORCE", describe);
                Assert.False(string.IsNullOrEmpty(Settings.Get<string>("Salesforce.access_token")));

                // A row opens the record's detail with its fields; a swipe left shows the next record.
                var first = Foundation.NSIndexPath.FromRowSection(0, 0);
                screen.TableView.Source.RowSelected(screen.TableView, first);
                UIApplication.RunUntilDone();
                var detail = Assert.IsType<SFObjectDetailController>(Root.TopViewController);
                Assert.Contains("text=\"Phone: +31 10 555 0101\"", UIApplication.DescribeScreen());
                Assert.IsType<UIScrollView>(detail.Layout.Superview);
                var pan = detail.View.GestureRecognizers.OfType<UIPanGestureRecognizer>().Single();
                pan.SetTranslation(new CoreGraphics.CGPoint(-120, 0), detail.View);
                pan.State = UIGestureRecognizerState.Ended;
                UIApplication.RunUntilDone();
                Assert.Contains("text=\"Name: Northern Road Records\"", UIApplication.DescribeScreen());
                Assert.DoesNotContain("Name: Harbour Ferries", UIApplication.DescribeScreen());
            }
            finally
            {
                ACAccountStore.AddAccount("salesforce", null);
            }
        }

        [Fact]
        public void The_Chatter_list_shows_the_feed_last_changed_first_with_name_time_ago_text_and_photo()
        {
            StartSalesforce();
            ACAccountStore.AddAccount("salesforce", "demo@pelvedor.example:demo123");
            try
            {
                Start(CopySample("pelvedor-salesforce-"), input: "tap More screens\ntap Salesforce Chatter\n");
                var screen = Assert.IsType<SFCListController>(Root.TopViewController);
                Func<SFCFeedCell[]> cells = () => screen.TableView.Subviews.OfType<SFCFeedCell>().OrderBy(c => (double)c.Frame.Y).ToArray();
                RunUntil(() => cells().Length == 3 && cells().All(c => c.ImgPhoto.Image != null));

                // Dana's post was changed last (though created first), then Ruben's two by their change.
                Assert.Equal(new[] { "Dana Demo", "Ruben Vos", "Ruben Vos" }, cells().Select(c => c.LblName.Text));
                Assert.Equal(new[] {
                    "Thanks Ruben Vos , the renewal with Harbour Ferries is signed.",
                    "Northern Road Records asked for a new quote.",
                    "The ferry schedule for the winter is in the shared folder." }, cells().Select(c => c.WebContent.PageText));
                Assert.All(cells(), c => Assert.True(c.Frame.Height >= c.WebContent.Frame.Bottom));
                Assert.All(cells(), c => Assert.Matches(@"^(\d+ (minutes?|hours?|days?) ago|\d{1,2} \w{3} \d{4})$", c.LblTimeStamp.Text));
                Assert.DoesNotContain("YOU NEED TO LOG INTO SALESFORCE", UIApplication.DescribeScreen());

                // A row opens its feed item.
                screen.TableView.Source.RowSelected(screen.TableView, Foundation.NSIndexPath.FromRowSection(0, 0));
                UIApplication.RunUntilDone();
                Assert.IsType<SFCFeedItemController>(Root.TopViewController);
                Assert.Contains("text=\"Thanks@Ruben Vos, the renewal with Harbour Ferries is signed.\"", UIApplication.DescribeScreen());
            }
            finally
            {
                ACAccountStore.AddAccount("salesforce", null);
            }
        }

        [Fact]
        public void Without_a_Salesforce_account_the_query_screen_asks_to_log_in_and_shows_no_records()
        {
            StartSalesforce();

            var output = Start(CopySample("pelvedor-salesforce-"), input: OpenAccounts);

            var screen = Assert.IsType<SFObjectController>(Root.TopViewController);
            Assert.Contains("YOU NEED TO LOG INTO SALESFORCE BEFORE YOU CAN SEE ANY SOCIAL UPDATES.", output);
            Assert.Equal(0, screen.TableView.NumberOfRowsInSection(0));
        }
    }
}
