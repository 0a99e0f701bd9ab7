using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class MusicPlayerTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, System.StringSplitOptions.None);

        [Fact]
        public void A_track_of_the_music_page_plays_in_the_shared_player_which_moves_pauses_and_resumes()
        {
            StartBackend();
            DWMusicPlayer.Release();
            var screens = Screens(Start(CopySample("pelvedor-player-"),
                input: "tap Music\ntap Harbour Lights\ntap next.png\ntap prev.png\ntap btnplay.png\ntap Start\n"));

            Assert.Contains("text=\"Tides\"", screens[2]);
            Assert.Contains("text=\"The Quay Band\"", screens[2]);
            Assert.Contains("text=\"Harbour Lights\" background=", screens[2]);
            Assert.Contains("text=\"Morning Ferry\" background=", screens[3]);
            Assert.DoesNotContain("text=\"Harbour Lights\" background=", screens[3]);
            Assert.Contains("text=\"Harbour Lights\" background=", screens[4]);
            Assert.Contains("image=\"Start\"", screens[5]);
            Assert.Contains("image=\"Stop\"", screens[6]);
        }

        [Fact]
        public void Next_on_the_albums_last_track_keeps_it()
        {
            StartBackend();
            DWMusicPlayer.Release();
            var screens = Screens(Start(CopySample("pelvedor-player-"), input: "tap Music\ntap Morning Ferry\ntap next.png\n"));

            Assert.Contains("text=\"Morning Ferry\" background=", screens[3]);
            Assert.DoesNotContain("text=\"Canal Song\" background=", screens[3]);
        }
    }
}
