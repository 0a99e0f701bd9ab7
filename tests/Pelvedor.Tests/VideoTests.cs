using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class VideoTests
    {
        [Fact]
        public void The_video_menu_shows_a_tile_per_video_of_the_backend_and_a_tile_opens_its_screen_with_the_video_url()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-videos-"), input: "tap Videos\ntap Regatta finish\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("text=\"Please select a video\"", screens[1]);
            Assert.Contains("DWSingleListItemWithImage", screens[1]);
            Assert.Contains("text=\"Harbour tour\"", screens[1]);
            Assert.Contains("text=\"Interview with the harbour master\"", screens[1]);
            Assert.Contains("title=\"Regatta finish\"", screens[2]);
            var parameters = Item("RegattaFinish").GetParameters();
            Assert.Equal("https://video.example/regatta-finish.m3u8", parameters["url"]);
            Assert.Equal("Video", parameters["dataKey"]);
        }

        [Fact]
        public void A_video_tile_whose_row_the_backend_no_longer_has_is_not_shown()
        {
            var backend = StartBackend();
            var table = Path.Combine(backend.DataFolder, "tables", "Videos.xml");
            File.WriteAllText(table, Regex.Replace(File.ReadAllText(table), @"<Videos>\s*<Id>7a0c1e52-3b4d-4e6f-8a9b-0c1d2e3f4a02</Id>.*?</Videos>", string.Empty, RegexOptions.Singleline));

            var output = Start(CopySample("pelvedor-videos-"), input: "tap Videos\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("text=\"Harbour tour\"", screens[1]);
            Assert.DoesNotContain("Regatta finish", screens[1]);
        }

        static string VideoSample(string display, bool firebaseProject = true)
        {
            var installation = CopySample("pelvedor-video-channel-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            var text = File.ReadAllText(definition).Replace("name=\"Weergave\" value=\"Youtube\"", "name=\"Weergave\" value=\"" + display + "\"");
            if (!firebaseProject)
                text = text.Replace("<setting name=\"FirebaseProjectUrl\" value=\"https://sample-project.example\" />", string.Empty);
            File.WriteAllText(definition, text);
            return installation;
        }

        static System.Collections.Generic.IEnumerable<UIView> All(UIView view) => new[] { view }.Concat(view.Subviews.SelectMany(All));

        [Fact]
        public void The_video_channel_lists_the_channels_videos_of_the_backend_with_their_thumbnails()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-video-channel-"), input: "tap Video channel\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("text=\"Harbour tour\"", screens[1]);
            Assert.Contains("text=\"Regatta finish\"", screens[1]);
            Assert.DoesNotContain("The ship museum", screens[1]);
            var thumbnails = All(Root.View).OfType<UIImageView>().Where(v => v.Tag == 18).ToList();
            Assert.Equal(2, thumbnails.Count);
            Assert.All(thumbnails, t => Assert.Equal(200, (int)t.Image.Size.Width));
        }

        [Fact]
        public void A_video_of_the_channel_opens_its_detail_with_title_views_minutes_likes_date_and_preview()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-video-channel-"), input: "tap Video channel\ntap Regatta finish\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("title=\"Regatta finish\"", screens[2]);
            Assert.Contains("text=\"1 Keer gekeken\"", screens[2]);
            Assert.Contains("text=\"0 Minuten\"", screens[2]);
            Assert.Contains("text=\"0 Likes\"", screens[2]);
            Assert.Contains("text=\"Publiceerdatum: 14-06-2026\"", screens[2]);
            Assert.Contains("image=\"Images/play\"", screens[2]);
        }

        [Fact]
        public void Play_on_a_videos_preview_starts_its_stream_on_the_movie_player()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-video-channel-"), input: "tap Video channel\ntap Harbour tour\ntap Images/play\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("[movie player] playing https://video.example/harbour-tour.m3u8", screens[3]);
        }

        [Fact]
        public void On_the_bookshelf_a_video_opens_its_detail_once_the_backend_answers_whether_the_device_follows_it()
        {
            StartBackend();
            var output = Start(VideoSample("Boekenplank"), input: "tap Video channel\ntap Regatta finish\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("text=\"Harbour tour\"", screens[1]);
            Assert.Contains("title=\"Regatta finish\"", screens[2]);
            Assert.Contains("text=\"1 Keer gekeken\"", screens[2]);
            Assert.DoesNotContain("UIAlertView", screens[2]);
        }

        [Fact]
        public void On_the_bookshelf_of_another_firebase_project_a_video_the_device_does_not_follow_stays_closed()
        {
            StartBackend();
            var output = Start(VideoSample("Boekenplank", firebaseProject: false), input: "tap Video channel\ntap Regatta finish\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("title=\"Video channel\"", screens[2]);
            Assert.DoesNotContain("Keer gekeken", screens[2]);
            Assert.DoesNotContain("UIAlertView", screens[2]);
        }
    }
}
