using System;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class StylingTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, StringSplitOptions.None);

        [Fact]
        public void The_styling_page_floats_its_title_row_and_preview_over_the_list_and_goes_back()
        {
            var screens = Screens(Start(input: "tap Design styling\nback\n"));

            Assert.Contains("title=\"Design styling\"", screens[1]);
            Assert.Contains("DWLabel", screens[1]);
            Assert.Contains("text=\"Abc\"", screens[1]);
            Assert.Contains("title=\"Button pressed\"", screens[1]);
            Assert.Contains("text=\"More body text\"", screens[1]);
            Assert.Contains("title=\"Sample\"", screens[2]);
        }
    }
}
