using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Pelvedor.Tests
{
    public class RssTests
    {
        static IDataSource Connect()
        {
            var connector = (DataConnector<IDataSource>)Activator.CreateInstance(Widget.GetDataConnectorType("RSS", 1), true);
            connector.ApplicationItem = new ApplicationItem { Id = Guid.NewGuid(), Name = "Feed", Widget = "RSS", WidgetId = "1" };
            connector.InitializeDataSource();
            return connector.DataSource;
        }

        [Fact]
        public void The_rss_page_lists_the_feeds_items_with_their_dates()
        {
            ProgramHost.StartBackend();
            var output = ProgramHost.Start(ProgramHost.CopySample("pelvedor-feed-"), input: "tap Feed\n");

            var list = output.Substring(output.IndexOf("> tap Feed", StringComparison.Ordinal));
            Assert.Contains("text=\"Ferry timetable changes\"", list);
            Assert.Contains("text=\"Market square repaved\"", list);
            Assert.Contains("text=\"03/03/2026 - ", list);
        }

        [Fact]
        public void A_feed_item_opens_its_article()
        {
            ProgramHost.StartBackend();
            var output = ProgramHost.Start(ProgramHost.CopySample("pelvedor-feed-detail-"), input: "tap Feed\ntap Ferry timetable changes\n");

            var detail = output.Substring(output.IndexOf("> tap Ferry timetable changes", StringComparison.Ordinal));
            Assert.Contains("UIWebView (0, 0, 375, 667) text=\"The ferry leaves twice an hour from Monday.\"", detail);
        }

        [Fact]
        public void The_article_shares_its_link()
        {
            ProgramHost.StartBackend();
            ProgramHost.Start(ProgramHost.CopySample("pelvedor-feed-share-"), input: "tap Feed\ntap Ferry timetable changes\ntap Share\n");

            var sheet = Assert.IsType<UIKit.UIActivityViewController>(ProgramHost.Root.PresentedViewController);
            var link = Assert.IsType<Foundation.NSUrl>(Assert.Single(sheet.ActivityItems));
            Assert.Equal("http://127.0.0.1/articles/ferry-timetable.html", link.AbsoluteString);
        }

        [Fact]
        public void The_feeds_items_become_rows_and_a_later_fetch_asks_only_for_newer_items()
        {
            var backend = ProgramHost.StartBackend();
            ProgramHost.Start(ProgramHost.CopySample("pelvedor-rss-"));
            var source = Connect();

            source.Update(true);

            var rows = ((System.Collections.Generic.IEnumerable<CMSListContent>)source.Result).ToList();
            Assert.Equal(new[] { "Ferry timetable changes", "Market square repaved", "Lighthouse open day" }, rows.Select(r => r.Name));
            Assert.Equal(new DateTime(2026, 3, 3, 8, 30, 0), rows[0].SortDate);
            Assert.Equal("http://127.0.0.1/articles/ferry-timetable.html", rows[0].Url);
            Assert.Equal("a3d1e5f0-6c2b-4b8e-9f41-2e7c5d9b0c11", rows[0].ImageId);
            Assert.Equal(2, rows[2].HeadlineIndex);

            source.Update(true);
            Assert.Equal(3, ((System.Collections.Generic.IEnumerable<CMSListContent>)source.Result).Count());
        }

        [Fact]
        public void A_feed_that_is_not_xml_is_reported_as_a_failed_update()
        {
            var backend = ProgramHost.StartBackend();
            File.WriteAllText(Path.Combine(backend.DataFolder, "feeds", "RSS.xml"), "this is no feed");
            ProgramHost.Start(ProgramHost.CopySample("pelvedor-rss-bad-"));
            var source = Connect();
            object failure = null;
            source.UpdateFailed += (sender, e) => failure = ((UnhandledExceptionEventArgs)e).ExceptionObject;

            source.Update(true);

            Assert.IsType<System.Xml.XmlException>(failure);
            Assert.Null(source.Result);
        }
    }
}
