using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using Pelvedor.Widgets;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class ChatTests
    {
        const string Anna = "a7e3c1d0-5b2f-4c8e-9d10-2f3e4a5b6c11";

        const string OpenAnna = "tap Chat\ntap Anna de Vries\n";

        /// <summary>
        /// The messages the backend keeps for the conversation with the user as the app's user sees it.
        /// </summary>
        static string[] MessagesWith(Servers.Server backend, string user)
        {
            var data = new DataSet();
            data.ReadXml(Path.Combine(backend.DataFolder, "tables", "InternalChatConversation.xml"), XmlReadMode.ReadSchema);
            return data.Tables[0].Rows.Cast<DataRow>().Where(r => (string)r["User"] == user)
                .OrderBy(r => (int)r["Identifier"]).Select(r => (string)r["message"]).ToArray();
        }

        static string LastScreen(string output) => output.Substring(output.LastIndexOf("\n> ", StringComparison.Ordinal));

        [Fact]
        public void A_paid_chat_sends_the_text_shows_it_and_polls_the_other_sides_answer()
        {
            var backend = StartBackend();
            BillingService.SetPaid(true);
            try
            {
                var output = Start(CopySample("pelvedor-chat-"), input: OpenAnna + "type =See you there\ntap Send\n");
                var conversation = Assert.IsType<CHATConversationController>(Root.TopViewController);
                RunUntil(() => conversation.TableView.NumberOfRowsInSection(0) == 2);

                Assert.Contains("text=\"Anna de Vries\"", output);
                Assert.Contains("text=\"Hi, are you coming to the meetup on Friday?\"", output);
                Assert.Equal(new[] { "Hi, are you coming to the meetup on Friday?", "See you there" }, MessagesWith(backend, Anna));
                Assert.Contains("text=\"See you there\"", UIApplication.DescribeScreen());

                // The other side answers at the backend; the open conversation's polling shows it.
                var me = Pelvedor.DataModel.ApplicationUser.CurrentApplicationUser.Identifier;
                using (var client = new WebClient())
                    client.UploadString(backend.BaseAddress + "webservice.svc/CHATConversationController?id=" + me + "&user=" + Anna, "Great, see you!");
                Foundation.NSRunLoop.Main.Advance(30);
                RunUntil(() => conversation.TableView.NumberOfRowsInSection(0) == 3);

                Assert.Contains("text=\"Great, see you!\"", UIApplication.DescribeScreen());
            }
            finally
            {
                BillingService.SetPaid(false);
            }
        }

        [Fact]
        public void A_long_text_is_sent_in_parts_of_at_most_750_characters()
        {
            var backend = StartBackend();
            BillingService.SetPaid(true);
            try
            {
                var text = string.Concat(Enumerable.Range(0, 1600).Select(i => (char)('a' + i % 26)));
                Start(CopySample("pelvedor-chat-"), input: OpenAnna + "type =" + text + "\ntap Send\n");
                RunUntil(() => MessagesWith(backend, Anna).Length == 4);

                var parts = MessagesWith(backend, Anna).Skip(1).ToArray();
                Assert.Equal(new[] { 750, 750, 100 }, parts.Select(p => p.Length));
                Assert.Equal(text, string.Concat(parts));
            }
            finally
            {
                BillingService.SetPaid(false);
            }
        }

        [Fact]
        public void An_unpaid_chat_sends_nothing_and_offers_to_resend()
        {
            var backend = StartBackend();

            var output = Start(CopySample("pelvedor-chat-"), input: OpenAnna + "type =See you there\ntap Send\n");
            RunUntil(() => UIApplication.DescribeScreen().Contains("Unable to send your message"));

            Assert.Contains("text=\"Resend now?\"", UIApplication.DescribeScreen());
            Assert.Equal(new[] { "Hi, are you coming to the meetup on Friday?" }, MessagesWith(backend, Anna));
            Assert.DoesNotContain("See you there", LastScreen(output));
        }
    }
}
