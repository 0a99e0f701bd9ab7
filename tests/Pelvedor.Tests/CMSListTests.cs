using System.Linq;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class CMSListTests
    {
        [Fact]
        public void A_web_link_list_shows_the_backends_rows_and_a_row_opens_its_url()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-cmslink-"), input: "tap Web links\ntap Timetable\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("text=\"Our site\"", screens[1]);
            Assert.Contains("text=\"Timetable\"", screens[1]);
            Assert.IsType<Widgets.PelveDorCMS.CMSListController>(Root.TopViewController);
            Assert.Equal("https://example.com/timetable", UIApplication.SharedApplication.OpenedUrls.Last().AbsoluteString);
        }

        [Fact]
        public void A_question_whose_answer_page_is_not_available_opens_the_rows_own_fields()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-cmsfaq-"), input: "tap Questions\ntap How do I sign in?\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("text=\"Where are you?\"", screens[1]);
            Assert.Contains("Open Log in from the start page and enter your e-mail address and password.", screens[2]);
            // The list's kind set up its detail template before the list opened.
            var detail = Assert.IsType<CMSListContent>(Item("FAQ").Properties[Widgets.PelveDorCMS.CMSListController.DetailItemTemplate]);
            var page = Assert.IsType<ApplicationItem>(detail.Content.OfType<Content>().Single(c => c.Key == "ApplicationItem").Value);
            Assert.Equal(WidgetIDs.WebKit.WebkitView, page.Widget);
        }
    }
}
