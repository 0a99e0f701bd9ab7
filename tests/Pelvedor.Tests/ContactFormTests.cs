using System.IO;
using System.Linq;
using Pelvedor.New;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class ContactFormTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, System.StringSplitOptions.None);

        const string Fill = "tap Write to us\ntype Your name=Ann\ntype Your e-mail=ann@example.com\ntype =Hello there\n";

        [Fact]
        public void Send_mails_the_labelled_fields_and_submits_them_to_the_backend_which_stores_them_then_the_form_is_empty()
        {
            var backend = StartBackend();
            var submitted = Path.Combine(backend.DataFolder, "posted", "ContactForm.log");
            var mailed = Path.Combine(backend.DataFolder, "posted", "SendMail.log");
            var output = Start(CopySample("pelvedor-cf-"), input: Fill + "tap Send\n");
            RunUntil(() => File.Exists(submitted));

            var screens = Screens(output);
            Assert.Contains("text=\"Your name\"", screens[1]);
            Assert.Contains("title=\"Add a photo\"", screens[1]);
            Assert.Contains("text=\"ann@example.com\"", screens[3]);
            Assert.EndsWith("Your%20name=Ann&Your%20e-mail=ann%40example.com&Message=Hello%20there&Add%20a%20photo=", File.ReadAllLines(submitted).Single());
            var mail = File.ReadAllLines(mailed).Single();
            Assert.Contains("to=info%40example.com", mail);
            Assert.Contains("Name%3A%20Ann%0AEmail%3A%20ann%40example.com%0AMessage%3A%20Hello%20there", mail);
            Assert.Contains("ContactForm_SendMessageSuccess", screens[5]);
            Assert.Contains("placeholder=\"Your name\"", screens[5]);
            Assert.DoesNotContain("Ann", screens[5]);
            var form = (CFController)Root.TopViewController;
            Assert.Empty(CMSOfflinePool.Instance.UnSubmittedItemsForItem(form.ApplicationItem.ResourceId));
        }

        [Fact]
        public void A_field_after_a_slot_left_unset_is_mailed_too()
        {
            var backend = StartBackend();
            var mailed = Path.Combine(backend.DataFolder, "posted", "SendMail.log");
            var installation = CopySample("pelvedor-cfgap-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("ColumnValue2=\"Your e-mail\" ColumnLabel2=\"Email\" ", ""));
            Start(installation, input: "tap Write to us\ntype Your name=Ann\ntype =Hello there\ntap Send\n");
            RunUntil(() => File.Exists(mailed));

            Assert.Contains("Name%3A%20Ann%0AMessage%3A%20Hello%20there", File.ReadAllText(mailed));
        }

        [Fact]
        public void An_empty_form_is_not_sent()
        {
            var backend = StartBackend();
            var output = Start(CopySample("pelvedor-cfempty-"), input: "tap Write to us\ntap Send\n");

            Assert.Contains("ContactForm_NoFieldsFilledIn", Screens(output)[2]);
            Assert.False(Directory.Exists(Path.Combine(backend.DataFolder, "posted")) && Directory.GetFiles(Path.Combine(backend.DataFolder, "posted")).Any());
            var form = (CFController)Root.TopViewController;
            Assert.Empty(CMSOfflinePool.Instance.UnSubmittedItemsForItem(form.ApplicationItem.ResourceId));
        }

        [Fact]
        public void Forms_sent_while_the_backend_cannot_be_reached_are_kept_on_the_device()
        {
            StartBackend().Stop();
            Start(CopySample("pelvedor-cfoffline-"), input: Fill + "tap Send\n" + Fill.Substring(Fill.IndexOf('\n') + 1) + "tap Send\n");
            var form = (CFController)Root.TopViewController;

            var kept = CMSOfflinePool.Instance.UnSubmittedItemsForItem(form.ApplicationItem.ResourceId);
            Assert.Equal(2, kept.Length);
            Assert.All(kept, k => Assert.Contains(k.Fields, f => f.Key == "Your name" && f.Value == "Ann"));
        }
    }
}
