using System;
using System.Linq;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class NavigationBarTests
    {
        [Fact]
        public void The_app_navigation_styles_the_bar_titles_each_shown_screen_and_gives_the_root_its_home_button()
        {
            var screens = Start(input: "tap Icon menu\nback\ntap common/homebuttonnav.png\n").Split(new[] { "\n> " }, StringSplitOptions.None);

            var pushed = screens.Single(s => s.StartsWith("tap Icon menu"));
            var bar = pushed.Substring(pushed.IndexOf("UINavigationBar"));
            Assert.Contains("title=\"Icon menu\" tint=#1F4E79", bar);
            Assert.Contains("text=\"Icon menu\" color=#FFFFFF", bar);
            Assert.DoesNotContain("homebuttonnav", bar);

            var back = screens.Single(s => s.StartsWith("back"));
            Assert.Contains("UIButton (318, 11, 49, 22) image=\"common/homebuttonnav.png\"", back);
            Assert.Contains("text=\"Sample\" color=#FFFFFF", back.Substring(back.IndexOf("UINavigationBar")));

            Assert.DoesNotContain("Nothing happens", screens.Last());
            Assert.Single(Root.ViewControllers);
        }
    }
}
