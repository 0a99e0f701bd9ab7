using System.Linq;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class AdTests
    {
        [Fact]
        public void A_screen_that_appears_gets_a_blank_banner_along_its_bottom()
        {
            var output = Start(input: "tap About us\nback\ntap About us\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("UIView (0, 617, 375, 50) background=#808080", screens[1]);
            var screen = Root.TopViewController.View;
            // Appearing again places the banner anew: the screen keeps one.
            var banner = Assert.Single(screen.Subviews, v => v.Tag == AdService.TAG_ADBANNER);
            Assert.Empty(banner.Subviews);
        }
    }
}
