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

        /// <summary>
        /// Opens a photo list of the rows, as a screen of the running program, and selects the row.
        /// </summary>
        static void SelectPhoto(int row, params CMSListContent[] rows)
        {
            ProgramHost.Start();
            var album = new ApplicationItem(System.Guid.NewGuid(), "Album", null) { Name = "Album", Visible = true };
            var list = new CMSList();
            list.AddRange(rows);
            album.Lists.Add(list);
            var photos = new PhotoListViewController();
            UIManager.PushViewControllerDW(Root.TopViewController, photos, false, null, album);
            UIApplication.RunUntilDone();
            photos.TableView.Source.RowSelected(photos.TableView, Foundation.NSIndexPath.FromRowSection(row, 0));
            UIApplication.RunUntilDone();
        }

        static CMSListContent Photo(string name, string url, string caption)
        {
            var photo = new CMSListContent { Name = name };
            if (url != null)
                photo["Url"] = url;
            if (caption != null)
                photo["caption"] = caption;
            return photo;
        }

        [Fact]
        public void A_photo_of_a_photo_list_opens_full_screen_with_its_caption_as_plain_text_and_a_swipe_closes_it()
        {
            SelectPhoto(1, Photo("Quay", "a3d1e5f0-6c2b-4b8e-9f41-2e7c5d9b0c11", null), Photo("Ferry", "c9f3a7b2-8e4d-4daf-9b63-4a9e7f1b2e33", "<b>Ferry</b> leaving"));

            var detail = Assert.IsType<SinglePhotoDetailViewController>(Root.TopViewController);
            Assert.Equal("Ferry leaving", detail.Title);
            Assert.True(Root.NavigationBarHidden);

            var swipe = detail.View.GestureRecognizers.OfType<UISwipeGestureRecognizer>().Single();
            swipe.Reset();
            swipe.State = UIGestureRecognizerState.Ended;
            UIApplication.RunUntilDone();
            Assert.IsType<PhotoListViewController>(Root.TopViewController);
        }

        [Fact]
        public void A_photo_without_a_url_opens_nothing()
        {
            SelectPhoto(0, Photo("No file", null, "Lost"));

            Assert.IsType<PhotoListViewController>(Root.TopViewController);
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
