using System;
using System.Linq;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class MenuDisplayTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, StringSplitOptions.None);

        // Each menu is opened from More menus, lists its page's two items and opens the chosen one.
        static void EachListsItsItemsAndOpensTheChosenOne(params string[] menus)
        {
            var input = "tap More menus\n" + string.Concat(menus.Select(m => "tap " + m + "\ntap About us\nback\nback\n"));
            var screens = Screens(Start(input: input));

            for (int i = 0; i < menus.Length; i++) {
                var menu = screens[2 + i * 4];
                var opened = screens[3 + i * 4];
                Assert.Contains("title=\"" + menus[i] + "\"", menu);
                Assert.Contains("text=\"About us\"", menu);
                Assert.Contains("text=\"My account\"", menu);
                Assert.Contains("title=\"About us\"", opened);
            }
        }

        [Fact]
        public void The_list_displays_0_2_13_and_20_list_and_open_their_items()
        {
            EachListsItsItemsAndOpensTheChosenOne("Default menu", "List menu", "Grouped list menu", "List menu 2");
        }

        [Fact]
        public void The_image_menu_displays_list_and_open_their_items()
        {
            EachListsItsItemsAndOpensTheChosenOne("Icons 5 wide", "Icons 4 wide", "Icons 3 wide", "Icons 2 wide", "Icons 1 wide",
                "Tiles menu", "Scroll menu", "Pretty lights menu", "Text menu", "Big image menu", "Advanced list menu", "Simple icons menu");
        }

        [Fact]
        public void The_tree_menu_lists_its_items_and_opens_the_chosen_one_beside_them()
        {
            EachListsItsItemsAndOpensTheChosenOne("Tree menu");
        }
    }
}
