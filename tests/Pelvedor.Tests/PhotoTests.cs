using System.IO;
using System.Linq;
using Pelvedor.Widgets.DataList;
using Pelvedor.Widgets.Photos;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class PhotoTests
    {
        [Fact]
        public void The_photo_menu_shows_its_albums_and_an_album_opens_its_photos_from_the_backend()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-photos-"), input: "tap Photos\ntap Harbour\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("DWDoubleListItemWithImageAndShadow", screens[1]);
            Assert.Contains("text=\"Harbour\"", screens[1]);
            Assert.Contains("text=\"Rowing\"", screens[1]);
            Assert.Contains("title=\"Harbour\"", screens[2]);
            Assert.Contains("text=\"Bridge at dawn\"", screens[2]);
            Assert.Contains("text=\"Ferry leaving\"", screens[2]);
            Assert.DoesNotContain("The eight at the finish", screens[2]);
            Assert.Equal("ImageUrl", Item("Harbour").GetParameters()["dataKey"]);
        }

        [Fact]
        public void An_album_does_not_open_once_the_menus_submenu_limit_is_reached()
        {
            var installation = CopySample("pelvedor-photos-limit-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("widget=\"foto2\" display=\"1\">", "widget=\"foto2\" display=\"1\" SubmenuLimit=\"1\">"));
            StartBackend();
            Start(installation, input: "tap Photos\ntap Harbour\n");

            Assert.IsType<PhotoSubmenuViewController>(Root.TopViewController);
        }
    }
}
