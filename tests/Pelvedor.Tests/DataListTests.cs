using System.Collections.Generic;
using System.Linq;
using Pelvedor.Widgets.DataList;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class DataListTests
    {

        static string[] Texts(UIView view) => All(view).OfType<UILabel>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)).ToArray();

        /// <summary>
        /// Starts the sample app against the backend and taps a row of the News list, as a user does.
        /// </summary>
        static SiblingNavigationViewController OpenNewsRow(string row)
        {
            StartBackend();
            Start(CopySample("pelvedor-detail-"), input: "tap News\ntap " + row + "\n");
            return Assert.IsType<SiblingNavigationViewController>(Root.TopViewController);
        }

        static DLDetailController Shown(SiblingNavigationViewController siblings) => Assert.IsType<DLDetailController>(siblings.CurrentActiveViewController);

        [Fact]
        public void A_row_opens_its_detail_with_its_fields_and_a_swipe_moves_to_the_next_or_previous_row()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-detail-"), input: "tap News\ntap City rowing club wins regional final\nswipe left\nswipe right\nswipe right\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("title=\"City rowing club wins regional final\"", screens[2]);
            Assert.Contains("text=\"The men's eight took the title by half a length.\"", screens[2]);
            Assert.Contains("text=\"Sports\"", screens[2]);
            Assert.Contains("title=\"Library extends its opening hours\"", screens[3]);
            Assert.Contains("text=\"From February the central library is open until nine on weekdays.\"", screens[3]);
            Assert.Contains("title=\"City rowing club wins regional final\"", screens[4]);
            Assert.Contains("title=\"Harbour bridge reopens after repairs\"", screens[5]);
        }

        [Fact]
        public void The_first_row_has_no_previous_and_the_last_no_next()
        {
            var siblings = OpenNewsRow("Harbour bridge reopens after repairs");

            siblings.Previous();
            UIApplication.RunUntilDone();
            Assert.Equal("Harbour bridge reopens after repairs", siblings.Title);
            Assert.Null(((IAMNextPrevious)Shown(siblings)).Previous);
            for (var i = 0; i < 12; i++)
            {
                siblings.Next();
                UIApplication.RunUntilDone();
            }
            Assert.Null(((IAMNextPrevious)Shown(siblings)).Next);
            Assert.Contains("Tennis club opens its courts for the season", Texts(Shown(siblings).View));
        }

        [Fact]
        public void A_detail_page_without_rows_opens_empty()
        {
            StartBackend();
            var installation = CopySample("pelvedor-emptydetail-");
            var definition = System.IO.Path.Combine(installation, "SAMPLE", "application.xml");
            System.IO.File.WriteAllText(definition, System.IO.File.ReadAllText(definition).Replace("<item name=\"AppSettings\"", "<item name=\"EmptyScreen\" caption=\"Empty screen\" widget=\"Screen\" /><item name=\"AppSettings\""));
            Start(installation, input: "tap Content and app screens\ntap Empty screen\n");

            var detail = Assert.IsType<DLDetailController>(Root.TopViewController);
            Assert.Null(detail.CurrentItem);
        }
    }
}
