using System.IO;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class VideoDisplayTests
    {
        static string Sample(string display, string settings = "")
        {
            var installation = CopySample("pelvedor-video-display-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("<setting name=\"Weergave\" value=\"Youtube\" />", settings + "<setting name=\"Weergave\" value=\"" + display + "\" />"));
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

        [Fact]
        public void On_the_bookshelf_of_a_profile_a_video_the_device_does_not_follow_asks_the_subscribe_question()
        {
            StartBackend();
            var screens = Start(Sample("Boekenplank", "<setting name=\"IsSubscribeEnabled\" value=\"true\" />"), input: "tap Video channel\ntap Regatta finish\n")
                .Split(new[] { "\n> " }, System.StringSplitOptions.None);

            Assert.Contains("text=\"Harbour tour\"", screens[1]);
            Assert.Contains("UIAlertView", screens[2]);
            Assert.Contains("Wilt u dit bericht ontvangen?", screens[2]);
        }
    }
}
