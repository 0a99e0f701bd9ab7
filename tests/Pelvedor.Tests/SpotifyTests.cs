using System.IO;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class SpotifyTests
    {
        static string OpenAlbums(string installation, string row = "Spotify albums")
        {
            var backend = StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_SPOTIFY_URL", backend.BaseAddress);
            var output = Start(installation, input: "tap " + row + "\n");
            return output.Split(new[] { "\n> " }, System.StringSplitOptions.None)[1];
        }

        [Fact]
        public void The_albums_page_lists_the_default_artists_albums_from_the_spotify_api()
        {
            var screen = OpenAlbums(CopySample("pelvedor-spotify-"));

            Assert.Contains("title=\"Albums\"", screen);
            Assert.Contains("text=\"Dry Dock\"", screen);
            Assert.Contains("text=\"Tides\"", screen);
            Assert.DoesNotContain("text=\"Low Water\"", screen);
        }

        [Fact]
        public void An_artist_set_on_the_item_replaces_the_default_artist()
        {
            var installation = CopySample("pelvedor-spotify-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("widget=\"Spotify\"", "widget=\"Spotify\" ArtistId=\"3dRfiJ2650SZu6GbydcHNb\""));

            var screen = OpenAlbums(installation);

            Assert.Contains("text=\"Low Water\"", screen);
            Assert.DoesNotContain("text=\"Tides\"", screen);
        }

        [Fact]
        public void The_track_list_shows_the_albums_tracks_in_their_order()
        {
            var screen = OpenAlbums(CopySample("pelvedor-spotify-"), "Spotify tracks");

            Assert.Contains("title=\"Tides\"", screen);
            var first = screen.IndexOf("text=\"Harbour Lights\"");
            var second = screen.IndexOf("text=\"Morning Ferry\"");
            var third = screen.IndexOf("text=\"Slack Tide\"");
            Assert.True(first > 0 && first < second && second < third);
        }

        [Fact]
        public void An_artist_the_api_does_not_know_gives_an_empty_list()
        {
            var installation = CopySample("pelvedor-spotify-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("widget=\"Spotify\"", "widget=\"Spotify\" ArtistId=\"NoSuchArtist\""));

            var screen = OpenAlbums(installation);

            Assert.Contains("title=\"Albums\"", screen);
            Assert.DoesNotContain("UITableViewCell", screen);
        }
    }
}
