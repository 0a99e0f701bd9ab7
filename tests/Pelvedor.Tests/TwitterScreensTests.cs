using System;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class TwitterScreensTests
    {
        [Fact]
        public void The_twitter_selection_opens_from_more_screens_as_the_twitter_launcher()
        {
            var output = Start(input: "tap More screens\ntap Twitter\n");

            Assert.Contains("title=\"Twitter\"", output.Split(new[] { "\n> " }, StringSplitOptions.None)[2]);
            Assert.IsType<TwitterLauncher>(Root.TopViewController);
        }
    }
}
