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
        static IEnumerable<UIView> All(UIView view) => new[] { view }.Concat(view.Subviews.SelectMany(All));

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
        public void A_row_opens_its_detail_with_its_fields_and_next_and_previous_move_along_the_rows()
        {
            var siblings = OpenNewsRow("City rowing club wins regional final");

            Assert.Equal("City rowing club wins regional final", siblings.Title);
            Assert.Contains("The men's eight took the title by half a length.", Texts(Shown(siblings).View));
            Assert.Contains("Sports", Texts(Shown(siblings).View));
            siblings.Next();
            UIApplication.RunUntilDone();
            Assert.Equal("Library extends its opening hours", siblings.Title);
            Assert.Contains("Library extends its opening hours", Texts(Shown(siblings).View));
            siblings.Previous();
            UIApplication.RunUntilDone();
            siblings.Previous();
            UIApplication.RunUntilDone();
            Assert.Equal("Harbour bridge reopens after repairs", siblings.Title);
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
    }
}
