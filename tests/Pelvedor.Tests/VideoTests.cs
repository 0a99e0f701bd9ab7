using System.IO;
using System.Text.RegularExpressions;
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
    }
}
