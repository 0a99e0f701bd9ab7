using System.IO;
using System.Linq;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class FormTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, System.StringSplitOptions.None);

        [Fact]
        public void A_form_refuses_an_empty_required_field_then_sends_its_fields_to_the_backend_which_stores_them()
        {
            var backend = StartBackend();
            var posted = Path.Combine(backend.DataFolder, "posted", "Contact.log");
            var output = Start(CopySample("pelvedor-form-"), input: "tap Contact form\ntype Name=Ann\ntap Send\n"
                + "type Please fill in this field.=ann@example.com\ntype Message=Hello there\ntap Send\n");

            var screens = Screens(output);
            // The fields are the input parameters of the form's data provider.
            Assert.Contains("placeholder=\"Name\"", screens[1]);
            Assert.Contains("placeholder=\"Email\"", screens[1]);
            Assert.Contains("placeholder=\"Message\"", screens[1]);
            // The empty required Email is refused and says so; the filled Name is kept.
            Assert.Contains("text=\"Ann\"", screens[3]);
            Assert.Contains("placeholder=\"Please fill in this field.\"", screens[3]);
            Assert.Single(screens[3].Split('\n'), l => l.Contains("Please fill in this field."));
            Assert.Contains("Thank you for your message.", screens[6]);
            Assert.IsNotType<Widgets.Form.FormController>(Root.TopViewController);
            var line = File.ReadAllLines(posted).Single();
            Assert.EndsWith("Name=Ann&Email=ann%40example.com&Message=Hello%20there", line);
        }

        [Fact]
        public void A_form_that_cannot_reach_the_backend_says_so_and_keeps_its_fields_and_clear_empties_them()
        {
            StartBackend().Stop();
            var output = Start(CopySample("pelvedor-formfail-"), input: "tap Contact form\ntype Name=Ann\ntype Email=ann@example.com\ntap Send\ntap OK\ntap Clear\n");

            var screens = Screens(output);
            Assert.Contains("the server cannot be reached", screens[4]);
            Assert.Contains("text=\"ann@example.com\"", screens[5]);
            Assert.IsType<Widgets.Form.FormController>(Root.TopViewController);
            Assert.Contains("placeholder=\"Name\"", screens[6]);
            Assert.DoesNotContain("Ann", screens[6]);
        }

        [Fact]
        public void A_form_that_could_not_be_sent_can_be_sent_again_as_it_stands()
        {
            StartBackend().Stop();
            var output = Start(CopySample("pelvedor-formagain-"), input: "tap Contact form\ntype Name=Ann\ntype Email=ann@example.com\ntap Send\ntap OK\ntap Send\n");

            Assert.Contains("the server cannot be reached", Screens(output)[6]);
        }
    }
}
