using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class MusicTests
    {
        [Fact]
        public void The_music_page_lists_the_backends_tracks_with_their_artists()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-music-"), input: "tap Music\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("title=\"Music\"", screens[1]);
            Assert.Contains("text=\"Harbour Lights\"", screens[1]);
            Assert.Contains("text=\"Canal Song\"", screens[1]);
            Assert.Contains("text=\"Mira Vos\"", screens[1]);
        }
    }
}
