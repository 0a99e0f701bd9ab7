using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Services;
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

        static CMSListContent Row(string name, string price)
        {
            var row = new CMSListContent { Name = name };
            row["Price"] = price;
            return row;
        }

        /// <summary>
        /// Starts the sample app with three data rows in the News list and opens it.
        /// </summary>
        static void OpenNewsWithRows()
        {
            ProgramHost.Start();
            var rows = new CMSList { Row("First row", "10"), Row("Second row", "20"), Row("Third row", "30") };
            foreach (var item in ContextService.Context.GetApplicationOrNull().Items.Where(i => i.Name == "News"))
                item.Lists.Add(rows);
            UIManager.NavigateTo("News");
            UIApplication.RunUntilDone();
        }

        /// <summary>
        /// Taps the table row that shows the text, as a user would.
        /// </summary>
        static void Tap(string text)
        {
            var view = Find(UIApplication.SharedApplication.KeyWindow, text);
            Assert.NotNull(view);
            while (!(view is UITableViewCell))
                view = view.Superview;
            var cell = (UITableViewCell)view;
            while (!(view is UITableView))
                view = view.Superview;
            var table = (UITableView)view;
            table.TapRow(table.IndexPathForCell(cell));
            UIApplication.RunUntilDone();
        }

        static DLDetailController Shown(SiblingNavigationViewController siblings) => Assert.IsType<DLDetailController>(siblings.CurrentActiveViewController);

        [Fact]
        public void A_row_opens_its_detail_with_its_fields_and_next_and_previous_move_along_the_rows()
        {
            OpenNewsWithRows();

            Tap("Second row");

            var siblings = Assert.IsType<SiblingNavigationViewController>(Root.TopViewController);
            Assert.Equal("Second row", siblings.Title);
            Assert.Equal(new[] { "Second row", "20" }, Texts(Shown(siblings).View));
            siblings.Next();
            UIApplication.RunUntilDone();
            Assert.Equal(new[] { "Third row", "30" }, Texts(Shown(siblings).View));
            Assert.Equal("Third row", siblings.Title);
            siblings.Previous();
            UIApplication.RunUntilDone();
            siblings.Previous();
            UIApplication.RunUntilDone();
            Assert.Equal(new[] { "First row", "10" }, Texts(Shown(siblings).View));
        }

        [Fact]
        public void The_first_row_has_no_previous_and_the_last_no_next()
        {
            OpenNewsWithRows();
            Tap("First row");
            var siblings = (SiblingNavigationViewController)Root.TopViewController;

            siblings.Previous();
            UIApplication.RunUntilDone();
            Assert.Equal("First row", siblings.Title);
            Assert.Null(((IAMNextPrevious)Shown(siblings)).Previous);
            siblings.Next();
            UIApplication.RunUntilDone();
            siblings.Next();
            UIApplication.RunUntilDone();
            siblings.Next();
            UIApplication.RunUntilDone();
            Assert.Equal(new[] { "Third row", "30" }, Texts(Shown(siblings).View));
        }
    }
}
