using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class RadioTests
    {
        [Fact]
        public void A_tapped_station_plays_on_the_shared_player_whose_button_pauses_and_plays()
        {
            StartBackend();
            var screens = Start(CopySample("pelvedor-radio-"), input: "tap Radio\ntap Rowing Radio\ntap Pause\ntap Play\n")
                .Split(new[] { "\n> " }, System.StringSplitOptions.None);

            Assert.Contains("title=\"Harbour FM\"", screens[1]);
            Assert.Contains("text=\"Now playing: Rowing Radio\"", screens[2]);
            Assert.Contains("title=\"Pause\"", screens[2]);
            Assert.EndsWith("rowingradio.mp3", ((DWAlbum)DWAudioPlayer.SharedPlayer.ActiveTrack).StreamUrl);
            Assert.Contains("title=\"Play\"", screens[3]);
            Assert.Contains("title=\"Pause\"", screens[4]);
        }
    }
}
