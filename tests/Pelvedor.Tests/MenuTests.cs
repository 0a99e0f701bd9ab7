using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using Pelvedor.Services;
using Pelvedor.Widgets.Login;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Opens the page as the program does and returns its screen.
        /// </summary>
        static T Open<T>(string page) where T : UIViewController
        {
            UIManager.NavigateTo(page);
            UIApplication.RunUntilDone();
            return Assert.IsType<T>(Root.TopViewController);
        }


        static string[] Texts(UIView view) => All(view).OfType<UILabel>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)).ToArray();

        /// <summary>
        /// A menu item of the given display with children of the given widgets, each child named and
        /// captioned after its widget.
        /// </summary>
        static ApplicationItem Menu(string display, params string[] widgets)
        {
            var menu = new ApplicationItem(Guid.NewGuid(), "Menu " + display, null) { Name = "Menu" + display, Widget = "Menu", WidgetId = display, Visible = true };
            menu.Children = widgets.Select((w, i) => new ApplicationItem(Guid.NewGuid(), w + i, menu.Id) { Name = w + i, Widget = w, Parent = menu, Visible = true }).ToList();
            return menu;
        }

        static T Push<T>(ApplicationItem item) where T : UIViewController
        {
            UIManager.PushViewControllerDW(Root.TopViewController, item, false);
            UIApplication.RunUntilDone();
            return Assert.IsType<T>(Root.TopViewController);
        }

        static void Select(UITableView table, int row)
        {
            table.Source.RowSelected(table, NSIndexPath.FromRowSection(row, 0));
            UIApplication.RunUntilDone();
        }

        [Fact]
        public void The_menu_list_shows_the_items_and_opens_the_chosen_one()
        {
            ProgramHost.Start();
            var menu = Open<MenuList>("Home");

            Assert.Equal(Item("Home").Children.Count, (int)menu.TableView.NumberOfRowsInSection(0));
            Assert.Equal(new[] { "News", "About us", "My account" }, Texts(menu.TableView).Take(3));
            Select(menu.TableView, 1);

            var shown = Assert.IsType<InformationViewController>(Root.TopViewController);
            Assert.Same(Item("About"), shown.ApplicationItem);
        }

        [Fact]
        public void The_image_menu_shows_an_icon_per_item_and_a_tap_opens_it()
        {
            ProgramHost.Start();
            var menu = Open<ImageMenu>("Icons");

            var icons = All(menu.View).OfType<DWImageView>().Where(i => i.AccessibilityLabel != null).ToList();
            Assert.Equal(new[] { "About us", "My account" }, icons.Select(i => i.AccessibilityLabel));
            Tap(icons[1]);

            var shown = Assert.IsType<UserLoginController>(Root.TopViewController);
            Assert.Same(Item("IconAccount"), shown.ApplicationItem);
        }

        [Fact]
        public void The_side_menu_opens_the_chosen_page_beside_it_and_the_bar_button_toggles_it()
        {
            ProgramHost.Start();
            var menu = Open<FlyOutNavigationController>("Side");

            Assert.Equal(new[] { "About us", "My account" }, Texts(menu.TableView));
            Select(menu.TableView, 1);

            var page = Assert.IsType<UserLoginController>(menu.ChildViewControllers.OfType<WidgetBase>().Single());
            Assert.Same(Item("SideAccount"), page.ApplicationItem);
            Assert.Same(menu.View, page.View.Superview);
            Assert.Same(menu, Root.TopViewController);

            var x = page.View.Frame.X;
            menu.NavigationItem.LeftBarButtonItem.SendClicked();
            UIApplication.RunUntilDone();
            Assert.NotEqual(x, page.View.Frame.X);
            menu.NavigationItem.LeftBarButtonItem.SendClicked();
            UIApplication.RunUntilDone();
            Assert.Equal(x, page.View.Frame.X);

            // A drag moves the page from where it stands by the drag's translation, wherever the finger began.
            var pan = menu.View.GestureRecognizers.OfType<UIPanGestureRecognizer>().Single();
            pan.Location = new CoreGraphics.CGPoint(100, 200);
            pan.State = UIGestureRecognizerState.Began;
            pan.SetTranslation(new CoreGraphics.CGPoint(-30, 0), menu.View);
            pan.State = UIGestureRecognizerState.Changed;
            UIApplication.RunUntilDone();
            Assert.Equal(x - 30, page.View.Frame.X);
        }

        [Fact]
        public void The_tab_bar_shows_a_tab_per_item_and_a_tap_shows_its_page()
        {
            ProgramHost.Start();
            var menu = Open<TabbarController>("Tabs");

            var tabs = All(menu.View).OfType<DWTabbarItem>().ToList();
            Assert.Equal(new[] { "About us", "My account" }, tabs.Select(t => Texts(t).Single()));
            Assert.Same(Item("TabAbout"), ((WidgetBase)menu.CurrentActiveViewController).ApplicationItem);
            tabs[1].SendActionForControlEvents(UIControlEvent.TouchUpInside);
            UIApplication.RunUntilDone();

            var shown = Assert.IsType<UserLoginController>(menu.CurrentActiveViewController);
            Assert.Same(Item("TabAccount"), shown.ApplicationItem);
            Assert.Same(menu.View, shown.View.Superview);
        }

        [Fact]
        public void The_infinity_bar_spans_the_width_with_untitled_tabs_of_its_first_items_children()
        {
            ProgramHost.Start(input: "tap More menus\ntap Infinity menu\n");
            var menu = Assert.IsType<TabbarController>(Root.TopViewController);

            var tabs = All(menu.View).OfType<DWTabbarItem>().ToList();
            Assert.Equal(2, tabs.Count);
            Assert.Empty(tabs.SelectMany(Texts));
            var bar = tabs[0].Superview;
            Assert.Equal(0, (double)bar.Frame.X);
            Assert.Equal((double)menu.View.Bounds.Width, (double)bar.Frame.Width);
            Assert.Same(Item("Menu3About"), ((WidgetBase)menu.CurrentActiveViewController).ApplicationItem);
        }

        [Fact]
        public void The_button_header_shows_a_button_per_item_and_moves_to_the_chosen_page()
        {
            ProgramHost.Start();
            var menu = Open<TabMenuHeader>("Header");

            Assert.Equal(new[] { "About us", "My account" }, All(menu.View).OfType<UIButton>().Select(b => b.Title(UIControlState.Normal)).Where(t => t != null).OrderBy(t => t));
            var first = Assert.IsType<InformationViewController>(menu.CurrentActiveViewController);
            var account = All(menu.View).OfType<UIButton>().Single(b => b.Title(UIControlState.Normal) == "My account");
            account.SendActionForControlEvents(UIControlEvent.TouchUpInside);
            UIApplication.RunUntilDone();
            Assert.Equal(1f, (float)account.Alpha);

            var shown = Assert.IsType<UserLoginController>(menu.CurrentActiveViewController);
            Assert.Same(Item("HeaderAccount"), shown.ApplicationItem);
            Assert.Same(menu.View, shown.View.Superview);

            // Moving back shows the page made before, in place of the other.
            Assert.True(menu.MoveTo(0));
            Assert.Same(first, menu.CurrentActiveViewController);
            Assert.Same(menu.View, first.View.Superview);
            Assert.Null(shown.View.Superview);
        }

        [Fact]
        public void The_intro_shows_a_page_per_item_and_a_tap_opens_it()
        {
            ProgramHost.Start();
            var intro = Open<INController>("Intro");

            var pages = All(intro.View).OfType<AMPhotoView>().ToList();
            Assert.Equal(new[] { "About us", "My account" }, pages.Select(p => Texts(p).First()));
            Tap(pages[1]);

            var shown = Assert.IsType<UserLoginController>(Root.TopViewController);
            Assert.Same(Item("IntroAccount"), shown.ApplicationItem);
        }

        [Fact]
        public void An_item_without_a_screen_is_reported_and_each_menu_keeps_what_it_showed()
        {
            ProgramHost.Start();
            var list = Open<MenuList>("Home");
            Select(list.TableView, 4);
            Assert.Contains("'Label' is unknown", UserMessage.LastMessage);
            Assert.Same(list, Root.TopViewController);

            var side = Push<FlyOutNavigationController>(Menu("15", "Html", "NoSuchWidget"));
            var page = side.ChildViewControllers.OfType<InformationViewController>().Single();
            Select(side.TableView, 1);
            Assert.Contains("'NoSuchWidget' is unknown", UserMessage.LastMessage);
            Assert.Same(page, side.ChildViewControllers.OfType<WidgetBase>().Single());
            Assert.Same(side.View, page.View.Superview);

            var tabs = Push<TabbarController>(Menu("1", "Html", "Label"));
            All(tabs.View).OfType<DWTabbarItem>().Last().SendActionForControlEvents(UIControlEvent.TouchUpInside);
            UIApplication.RunUntilDone();
            Assert.Contains("'Label' is unknown", UserMessage.LastMessage);
            Assert.IsType<InformationViewController>(tabs.CurrentActiveViewController);
            Assert.Same(tabs.View, tabs.CurrentActiveViewController.View.Superview);
        }

        [Fact]
        public void A_list_is_ordered_and_an_item_without_a_screen_opens_its_first_child_that_has_one()
        {
            ProgramHost.Start();
            var menu = Menu("0", "Label", "Html");
            var folder = menu.Children[0];
            folder.Order = 2;
            menu.Children[1].Order = 1;
            folder.Children = new List<ApplicationItem> {
                new ApplicationItem(Guid.NewGuid(), "Caption", folder.Id) { Name = "Caption", Widget = "Label", Parent = folder, Order = 1 },
                new ApplicationItem(Guid.NewGuid(), "Second", folder.Id) { Name = "Second", Widget = "Html", Parent = folder, Order = 3 },
                new ApplicationItem(Guid.NewGuid(), "First", folder.Id) { Name = "First", Widget = "UserLogin", Parent = folder, Order = 2 },
            };
            var list = Push<MenuList>(menu);
            Assert.Equal(new[] { "Html1", "Label0" }, Texts(list.TableView));

            Select(list.TableView, 1);

            var shown = Assert.IsType<UserLoginController>(Root.TopViewController);
            Assert.Same(folder.Children[2], shown.ApplicationItem);
        }

        [Fact]
        public void The_intro_leaves_hidden_items_out_and_a_tap_opens_the_item_of_that_page()
        {
            ProgramHost.Start();
            var item = Menu("0", "Html", "Html", "UserLogin");
            item.Widget = "Intro";
            item.Children[0].Visible = false;
            var intro = Push<INController>(item);

            var pages = All(intro.View).OfType<AMPhotoView>().ToList();
            Assert.Equal(new[] { "Html1", "UserLogin2" }, pages.Select(p => Texts(p).First()));
            Tap(pages[1]);

            Assert.Same(item.Children[2], Assert.IsType<UserLoginController>(Root.TopViewController).ApplicationItem);
        }

        [Fact]
        public void A_tab_bar_of_more_than_five_items_lists_the_rest_under_its_more_tab()
        {
            ProgramHost.Start();
            var tabs = Push<TabbarController>(Menu("1", "Html", "Html", "Html", "Html", "Html", "UserLogin"));

            var buttons = All(tabs.View).OfType<DWTabbarItem>().ToList();
            Assert.Equal(new[] { "Html0", "Html1", "Html2", "Html3", "..." }, buttons.Select(b => Texts(b).Single()));
            Assert.True(buttons[3].Frame.Right <= buttons[4].Frame.Left);
            buttons.Last().SendActionForControlEvents(UIControlEvent.TouchUpInside);
            UIApplication.RunUntilDone();
            var more = Assert.IsType<MenuList>(Root.TopViewController);
            Assert.Equal(new[] { "Html4", "UserLogin5" }, Texts(more.TableView));

            Select(more.TableView, 1);
            Assert.Same(tabs.ApplicationItem.Children[5], Assert.IsType<UserLoginController>(Root.TopViewController).ApplicationItem);
        }
    }
}
