using System;
using System.Linq;
using Pelvedor.Services;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class NavigationTests
    {
        /// <summary>
        /// Taps the row of the shown page that carries the text, as a user would.
        /// </summary>
        static void Tap(string text)
        {
            var row = Find(UIApplication.SharedApplication.KeyWindow, text);
            Assert.NotNull(row);
            ProgramHost.Tap(row);
        }

        [Fact]
        public void An_item_opens_the_controller_its_widget_is_registered_with_and_an_unknown_widget_is_reported()
        {
            ProgramHost.Start();

            Tap("About us");

            var shown = Assert.IsType<InformationViewController>(Root.TopViewController);
            Assert.Same(Item("About"), shown.ApplicationItem);
            Assert.Equal(typeof(InformationViewController), Item("About").ControllerType);
            Assert.Contains("title=\"About us\"", UIApplication.DescribeScreen());
            Assert.Contains("WKWebView", UIApplication.DescribeScreen());

            // "Label" has no controller: reported to the user, nothing opened.
            var depth = Root.ViewControllers.Length;
            Assert.Null(Item("Headline").LoadViewController(Root));
            Assert.Contains("'Label' is unknown", UserMessage.LastMessage);
            UIManager.NavigateTo("Headline");
            Assert.Equal(depth, Root.ViewControllers.Length);
            UIManager.NavigateTo("NoSuchPage");
            Assert.Contains("NoSuchPage", UserMessage.LastMessage);
            Assert.Equal(depth, Root.ViewControllers.Length);
        }

        [Fact]
        public void Push_pop_back_and_modal_present_and_dismiss()
        {
            ProgramHost.Start();
            var home = Root.TopViewController;

            Tap("About us");
            var about = (WidgetBase)Root.TopViewController;
            Assert.Same(about, WidgetBase.CurrentPage);

            // Back: the screen leaves the stack and is cleaned up.
            UIManager.Pop(about);
            Assert.Same(home, Root.TopViewController);
            Assert.True(about.IsCleanedUp);

            // Navigating to an item pushes it once; navigating to it again goes back to that screen.
            UIManager.NavigateTo("About");
            var again = Assert.IsType<InformationViewController>(Root.TopViewController);
            again.PushViewControllerDW(Item("Account"), false);
            again.PushViewControllerDW(new InformationViewController(), false, null, Item("Headline"));
            Assert.Equal(4, Root.ViewControllers.Length);
            UIManager.NavigateTo("About");
            Assert.Same(again, Root.TopViewController);
            UIManager.Pop(Item("About"));
            Assert.Same(home, Root.TopViewController);

            // Modal: presented in its own navigation with a close button; closing calls onClose.
            var closed = 0;
            var modal = Item("About").LoadViewController(Root);
            home.PresentViewControllerDW(modal, false, (s, e) => closed++);
            var presented = Assert.IsType<DWNavigationController>(Root.PresentedViewController);
            Assert.Same(modal, presented.TopViewController);
            ((UIBarButtonItem)modal.NavigationItem.RightBarButtonItem).SendClicked();
            Assert.Null(Root.PresentedViewController);
            Assert.Equal(1, closed);

            // Popping the first page of a presented navigation dismisses it.
            home.PresentViewControllerDW(Item("About").LoadViewController(Root), false, true);
            var top = ((UINavigationController)Root.PresentedViewController).TopViewController;
            Assert.NotNull(top.NavigationItem.LeftBarButtonItem);
            UIManager.Pop((ISupportsApplicationItem)top);
            Assert.Null(Root.PresentedViewController);
        }

        [Fact]
        public void A_navigation_path_is_rebuilt_from_items_and_items_without_a_screen_are_left_out()
        {
            ProgramHost.Start();

            UIManager.ReplaceViewControllers(new[] { Item("About"), Item("Headline"), Item("About") });

            Assert.Equal(2, Root.ViewControllers.Length);
            Assert.All(Root.ViewControllers, vc => Assert.Same(Item("About"), ((WidgetBase)vc).ApplicationItem));
            Assert.Contains("'Label' is unknown", UserMessage.LastMessage);
            UIManager.ForceClose();
            Assert.Single(Root.ViewControllers);
        }

        [Fact]
        public void The_registry_holds_the_widgets_by_name_and_display()
        {
            ProgramHost.Start();

            Assert.Equal(typeof(InformationViewController), Widget.GetViewType("Html"));
            Assert.Equal(typeof(InformationViewController), Widget.GetViewType("Informatie"));
            Assert.Equal(typeof(ReferenceController), Widget.GetViewType("GoTo"));
            // An unknown display id falls back to the widget's first display.
            Assert.Equal(typeof(ShakeRequestsViewController), Widget.GetViewType("Shake", 5));
            Assert.Equal(0, Widget.Views["Shake"].Single().displayId);
            Assert.Null(Widget.GetViewType("NoSuchWidget"));
            Assert.Null(Widget.GetViewType(null));

            // A second scan adds nothing.
            var count = Widget.Views.Sum(v => v.Value.Count);
            Widget.RegisterAll(typeof(AppDelegate).Assembly);
            Assert.Equal(count, Widget.Views.Sum(v => v.Value.Count));
        }

        /// <summary>
        /// Counts the pages a web view finished loading.
        /// </summary>
        class Loads : WebKit.WKNavigationDelegate
        {
            internal int Count;

            public override void DidFinishNavigation(WebKit.WKWebView webView, WebKit.WKNavigation navigation) => Count++;
        }

        [Fact]
        public void A_detail_is_shown_and_hidden_a_refresh_reaches_the_open_screens_of_an_item_and_a_new_item_takes_over_its_screens()
        {
            ProgramHost.Start();
            var home = Root.TopViewController;

            // The detail is the item's page: pushed, then gone back to while it is open.
            UIManager.ShowDetailView(Item("About").Id);
            var about = Assert.IsType<InformationViewController>(Root.TopViewController);
            about.PushViewControllerDW(Item("Account"), false);
            UIManager.ShowDetailView(Item("About").Id);
            UIApplication.RunUntilDone();
            Assert.Same(about, Root.TopViewController);
            Assert.Equal(2, Root.ViewControllers.Length);

            // A refresh of the item or of its parent loads its open page again; one of another item does not.
            var loads = new Loads();
            about.View.Subviews.OfType<WebKit.WKWebView>().Single().NavigationDelegate = loads;
            UIManager.Refresh(Item("About"));
            UIManager.Refresh(Item("Home"));
            UIManager.Refresh(Item("Account"));
            UIApplication.RunUntilDone();
            Assert.Equal(2, loads.Count);

            // The item replaced by a new one: its page shows the new one, is found by it and is hidden as the detail.
            var renewed = new ApplicationItem(Guid.NewGuid(), "About us", null) { Name = "About", Widget = "Html" };
            UIManager.UpdateReference(Item("About"), renewed);
            Assert.Same(renewed, about.ApplicationItem);
            Assert.Null(UIManager.FindViewController(Item("About").Id));
            Assert.Same(about, UIManager.FindViewController(renewed.Id));
            UIManager.HideDetailView();
            UIApplication.RunUntilDone();
            Assert.Same(home, Root.TopViewController);
            Assert.True(about.IsCleanedUp);
        }

        [Fact]
        public void An_item_set_to_another_widget_opens_that_widget()
        {
            ProgramHost.Start();
            var item = new ApplicationItem(Guid.NewGuid(), "Somewhere", null) { Widget = "GoTo" };

            Assert.IsType<ReferenceController>(item.LoadViewController(Root));
            item.Widget = "Html";
            var controller = (WidgetBase)item.LoadViewController(Root);
            Assert.IsType<InformationViewController>(controller);
            Assert.Equal("Somewhere", controller.Title);

            // A type set on the item goes before its widget's.
            item.ControllerType = typeof(ReferenceController);
            Assert.IsType<ReferenceController>(item.LoadViewController(Root));
            item.ControllerType = typeof(string);
            Assert.Null(item.LoadViewController(Root));
        }
    }
}
