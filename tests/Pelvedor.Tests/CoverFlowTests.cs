using System.IO;
using System.Linq;
using Pelvedor.Widgets.DataList;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class CoverFlowTests
    {
        [Fact]
        public void The_feed_covers_show_the_feeds_thumbnails_and_a_tapped_cover_opens_its_story()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-covers-"), input: "tap Feed covers\ntap Ferry timetable changes\n");

            var covers = output.Substring(output.IndexOf("> tap Feed covers", System.StringComparison.Ordinal));
            Assert.Contains("OpenFlowView (0, 0, 375, 667)", covers);
            Assert.Contains("text=\"Ferry timetable changes\"", covers);
            var flow = Root.ViewControllers.OfType<DWCoverFlow>().Single();
            var view = All(flow.View).OfType<OpenFlowView>().Single();
            Assert.Equal(3, view.NumberOfImages);
            RunUntil(() => view.GetImage(0) != null);
            Assert.True(view.GetImage(0).Size.Width <= 200 && view.GetImage(0).Size.Height <= 200);
            var story = Assert.IsType<LinkViewController>(Root.TopViewController);
            Assert.Equal("Story", story.Title);
            var page = All(story.View).OfType<WebKit.WKWebView>().Single();
            Assert.Equal("http://127.0.0.1/articles/ferry-timetable.html", page.Url.AbsoluteString);
        }

        [Fact]
        public void A_cover_shows_its_headline_without_markup_and_without_a_link_opens_nothing()
        {
            var backend = StartBackend();
            var feed = Path.Combine(backend.DataFolder, "feeds", "RSS.xml");
            File.WriteAllText(feed, File.ReadAllText(feed)
                .Replace("<title>Ferry timetable changes</title>", "<title>&lt;b&gt;Ferry&lt;/b&gt; timetable changes</title>")
                .Replace("<link>http://127.0.0.1/articles/ferry-timetable.html</link>", ""));
            var output = Start(CopySample("pelvedor-covers-nolink-"), input: "tap Feed covers\ntap Ferry timetable changes\n");

            Assert.Contains("text=\"Ferry timetable changes\"", output.Substring(output.IndexOf("> tap Feed covers", System.StringComparison.Ordinal)));
            Assert.IsType<DWCoverFlow>(Root.TopViewController);
        }
    }
}
