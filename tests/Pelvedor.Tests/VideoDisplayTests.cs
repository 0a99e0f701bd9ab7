using System.IO;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class VideoDisplayTests
    {
        static string Sample(string display)
        {
            var installation = CopySample("pelvedor-video-display-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("name=\"Weergave\" value=\"Youtube\"", "name=\"Weergave\" value=\"" + display + "\""));
            return installation;
        }

        [Fact]
        public void The_rss_display_lists_the_channels_videos()
        {
            StartBackend();
            var screens = Start(Sample("Rss"), input: "tap Video channel\n").Split(new[] { "\n> " }, System.StringSplitOptions.None);

            Assert.Contains("text=\"Harbour tour\"", screens[1]);
            Assert.Contains("text=\"Regatta finish\"", screens[1]);
            Assert.DoesNotContain("The ship museum", screens[1]);
        }
    }
}
