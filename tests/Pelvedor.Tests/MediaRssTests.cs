using System;
using System.IO;
using System.Linq;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class MediaRssTests
    {
        static string Screen(string output, string command)
        {
            return output.Substring(output.IndexOf("> " + command, StringComparison.Ordinal));
        }

        [Fact]
        public void The_album_page_shows_the_channel_as_its_header_and_the_items_as_tracks()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-album-"), 3000, "tap Album\n");

            var album = Screen(output, "tap Album");
            Assert.Contains("DWLabel (0, 190, 375, 24) text=\"Harbour Songs\"", album);
            Assert.Contains("text=\"The Quay Singers\"", album);
            Assert.Contains("text=\"3 nummers, 12:20\"", album);
            Assert.Contains("UILabel (0, 254, 375, 22) text=\"Side A\"", album);
            Assert.Contains("text=\"The Ferryman\"", album);
            Assert.Contains("text=\"4:05\"", album);
            Assert.Contains("text=\"Side B\"", album);
        }

        [Fact]
        public void A_track_opens_its_page_with_its_title_and_description()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-album-track-"), 3000, "tap Album\ntap The Ferryman\n");

            Assert.Contains("UILabel (20, 20, 280, 30) text=\"The Ferryman\"", Screen(output, "tap The Ferryman"));
            var page = Assert.IsType<Page>(Root.TopViewController);
            var description = page.View.Subviews.OfType<UITextView>().Single();
            Assert.Equal("The ferryman counts his passengers twice an hour.", description.AttributedText.Value);
        }

        [Fact]
        public void Play_times_show_hours_once_the_album_lasts_an_hour()
        {
            var backend = StartBackend();
            var feed = Path.Combine(backend.DataFolder, "feeds", "HarbourSongs.xml");
            File.WriteAllText(feed, File.ReadAllText(feed).Replace("<itunes:duration>310</itunes:duration>", "<itunes:duration>3170</itunes:duration>"));

            var album = Screen(Start(CopySample("pelvedor-album-hours-"), 3000, "tap Album\n"), "tap Album");

            Assert.Contains("text=\"3 nummers, 1:00:00\"", album);
            Assert.Contains("text=\"0:03:05\"", album);
            Assert.Contains("text=\"0:52:50\"", album);
        }

        [Fact]
        public void A_template_without_the_subtitle_label_is_reported_by_name()
        {
            StartBackend();
            var installation = CopySample("pelvedor-album-template-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("&lt;Label id='LblSubtitle' layout_height='20' /&gt;", ""));

            var album = Screen(Start(installation, 3000, "tap Album\n"), "tap Album");

            Assert.Contains("text=\"Dit element heeft een ongeldige template. mis het element UILabel met Id LblSubtitle.\"", album);
            Assert.DoesNotContain("text=\"The Ferryman\"", album);
        }

        [Fact]
        public void A_feed_that_is_not_xml_is_reported_and_no_tracks_show()
        {
            var backend = StartBackend();
            File.WriteAllText(Path.Combine(backend.DataFolder, "feeds", "HarbourSongs.xml"), "No album today");

            var album = Screen(Start(CopySample("pelvedor-album-broken-"), 3000, "tap Album\n"), "tap Album");

            Assert.Contains("text=\"Oeps!\"", album);
            Assert.DoesNotContain("DWTrackListItem", album);
        }
    }
}
