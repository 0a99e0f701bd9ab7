using System;
using System.Linq;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class WidgetTests
    {
        [Fact]
        public void A_screen_opens_links_places_bar_buttons_shows_its_busy_indicator_and_goes_back_on_a_swipe()
        {
            ProgramHost.Start();
            var home = Root.TopViewController;
            UIManager.NavigateTo("About");
            var about = Assert.IsType<InformationViewController>(Root.TopViewController);

            // A web page opens in the app's browser (the WebPage widget) under the title; back leaves it.
            about.OpenLink("https://example.org/news", "News");
            var browser = Assert.IsType<LinkViewController>(Root.TopViewController);
            Assert.Equal("News", browser.Title);
            Root.PopViewController(false);
            Assert.Same(about, Root.TopViewController);

            // Bar buttons are added once each, removed singly, and a cleared side keeps only the new ones.
            var first = new UIBarButtonItem(UIBarButtonSystemItem.Done);
            var second = new UIBarButtonItem(UIBarButtonSystemItem.Edit);
            var left = new UIBarButtonItem(UIBarButtonSystemItem.Cancel);
            about.AddBarButtons(BarButtonPosition.Right, first, second);
            about.AddBarButtons(BarButtonPosition.Right, first);
            Assert.Equal(1, about.NavigationItem.RightBarButtonItems.Count(b => b == first));
            about.RemoveBarButtons(BarButtonPosition.Right, first);
            Assert.DoesNotContain(first, about.NavigationItem.RightBarButtonItems);
            Assert.Contains(second, about.NavigationItem.RightBarButtonItems);
            about.AddBarButtons(BarButtonPosition.Left, true, left);
            Assert.Equal(new[] { left }, about.NavigationItem.LeftBarButtonItems);

            // The busy indicator covers the screen, or the view it is asked over, until hidden.
            about.ShowActivityIndicator();
            UIApplication.RunUntilDone();
            var busy = about.View.Subviews.OfType<DWBusyView>().Single();
            Assert.False(busy.Hidden);
            var target = about.View.Subviews.First(v => !(v is DWBusyView));
            about.ShowActivityIndicator(target);
            UIApplication.RunUntilDone();
            Assert.Same(target, busy.Superview);
            about.HideActivityIndicator();
            UIApplication.RunUntilDone();
            Assert.True(busy.Hidden);

            // With the back gesture on, a swipe right leaves the screen.
            about.BackGestureRecognizerEnabled = true;
            var swipe = about.View.GestureRecognizers.OfType<UISwipeGestureRecognizer>().Single();
            swipe.Reset();
            swipe.State = UIGestureRecognizerState.Ended;
            UIApplication.RunUntilDone();
            Assert.Same(home, Root.TopViewController);
        }
    }
}
