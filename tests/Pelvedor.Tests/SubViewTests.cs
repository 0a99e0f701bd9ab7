using System.Linq;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class SubViewTests
    {
        [Fact]
        public void An_update_of_the_tab_bar_with_a_cms_list_item_shows_the_list_with_the_backends_rows()
        {
            StartBackend();
            Start(CopySample("pelvedor-subcms-"), input: "tap Tab menu\n");
            var menu = Assert.IsType<TabbarController>(Root.TopViewController);
            var faq = Item("FAQ");
            faq.Type = ApplicationItemType.CMSList;

            menu.PerformUpdate(faq, new PropertyBag());
            RunUntil(() => Find(menu.View, "How do I sign in?") != null);

            var list = Assert.IsType<Widgets.PelveDorCMS.CMSListController>(menu.CurrentActiveViewController);
            Assert.Same(faq, list.ApplicationItem);
            Assert.Same(menu.View, list.View.Superview);
            // The list's kind set up its detail template, as when the list opens as its widget.
            Assert.IsType<CMSListContent>(faq.Properties[Widgets.PelveDorCMS.CMSListController.DetailItemTemplate]);
        }

        [Fact]
        public void An_update_with_a_link_item_opens_its_url_and_leaves_the_page_on_show()
        {
            Start(CopySample("pelvedor-sublink-"), input: "tap Tab menu\n");
            var menu = Assert.IsType<TabbarController>(Root.TopViewController);
            var shown = menu.CurrentActiveViewController;
            var link = new ApplicationItem("Timetable") { Type = ApplicationItemType.Link, Visible = true };
            link[URLSchemeWidget.UrlProperty] = "https://example.com/timetable";

            menu.PerformUpdate(link, new PropertyBag());
            UIApplication.RunUntilDone();

            Assert.Equal("https://example.com/timetable", UIApplication.SharedApplication.OpenedUrls.Last().AbsoluteString);
            Assert.Same(shown, menu.CurrentActiveViewController);
        }

        [Fact]
        public void An_item_the_user_may_not_see_is_not_shown()
        {
            Start(CopySample("pelvedor-subhidden-"), input: "tap Tab menu\n");
            var menu = Assert.IsType<TabbarController>(Root.TopViewController);
            var shown = menu.CurrentActiveViewController;
            var faq = Item("FAQ");
            faq.Type = ApplicationItemType.CMSList;
            faq.Visible = false;

            menu.PerformUpdate(faq, new PropertyBag());
            UIApplication.RunUntilDone();

            Assert.Same(shown, menu.CurrentActiveViewController);
        }
    }
}
