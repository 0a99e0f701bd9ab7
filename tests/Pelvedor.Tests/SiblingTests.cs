using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.Services;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class SiblingTests
    {
        static T FindView<T>(UIView view) where T : UIView
        {
            return view as T ?? view.Subviews.Select(FindView<T>).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// Taps the table row that shows the text, as a user would.
        /// </summary>
        static void Tap(string text)
        {
            var view = Find(UIApplication.SharedApplication.KeyWindow, text);
            Assert.NotNull(view);
            while (!(view is UITableViewCell))
                view = view.Superview;
            var cell = (UITableViewCell)view;
            while (!(view is UITableView))
                view = view.Superview;
            var table = (UITableView)view;
            table.TapRow(table.IndexPathForCell(cell));
            UIApplication.RunUntilDone();
        }

        /// <summary>
        /// Taps a button under the sibling screen: 0 is previous, 1 is next.
        /// </summary>
        static UISegmentedControl Press(int segment)
        {
            var buttons = FindView<UISegmentedControl>(Root.TopViewController.View);
            buttons.SelectedSegment = segment;
            buttons.SendActionForControlEvents(UIControlEvent.ValueChanged);
            UIApplication.RunUntilDone();
            return buttons;
        }

        /// <summary>
        /// The sibling screen shows the story: its title, and the story's page is in the window.
        /// </summary>
        static void AssertShows(SiblingNavigationViewController siblings, string story)
        {
            var shown = (WidgetBase)siblings.CurrentActiveViewController;
            Assert.Same(Item(story), shown.ApplicationItem);
            Assert.Equal(shown.Title, siblings.Title);
            var view = shown.View;
            while (view != null && view != UIApplication.SharedApplication.KeyWindow)
                view = view.Superview;
            Assert.NotNull(view);
        }

        [Fact]
        public void A_story_of_a_sibling_menu_opens_in_the_fold_and_the_buttons_go_to_the_next_and_previous_story()
        {
            ProgramHost.Start();
            UIManager.NavigateTo("Stories");

            Tap("Second story");

            var siblings = Assert.IsType<SiblingNavigationViewController>(Root.TopViewController);
            Assert.NotNull(FindView<global::PaperFoldGallery.HCPaperFoldGalleryView>(siblings.View));
            AssertShows(siblings, "Story2");
            var buttons = Press(1);
            AssertShows(siblings, "Story3");
            Assert.Contains("title=\"Third story\"", UIApplication.DescribeScreen());
            Assert.False(buttons.IsEnabled(1));
            Assert.True(buttons.IsEnabled(0));
            Press(0);
            Press(0);
            AssertShows(siblings, "Story1");
            Assert.False(buttons.IsEnabled(0));
            Assert.True(buttons.IsEnabled(1));
        }

        [Fact]
        public void Every_effect_moves_between_the_stories_and_stops_at_the_first_and_the_last()
        {
            var screens = new Dictionary<string, string>();
            foreach (var effect in new[] { "Budge", "Fold", "PageTurn", "Swipe", "Flip", "Sideways" })
            {
                ProgramHost.Start();
                ContextService.Context.GetApplicationOrNull().Settings["NavigationTransition"] = effect;
                UIManager.NavigateTo("Stories");
                Tap("Third story");
                var siblings = (SiblingNavigationViewController)Root.TopViewController;

                siblings.Next();
                UIApplication.RunUntilDone();
                AssertShows(siblings, "Story3");
                siblings.Previous();
                UIApplication.RunUntilDone();
                AssertShows(siblings, "Story2");
                siblings.Previous();
                UIApplication.RunUntilDone();
                siblings.Previous();
                UIApplication.RunUntilDone();
                AssertShows(siblings, "Story1");
                siblings.Next();
                UIApplication.RunUntilDone();
                AssertShows(siblings, "Story2");
                screens[effect] = UIApplication.DescribeScreen();
            }
            // Each effect lays the screen out in its own way; one the app does not know slides, as Budge does.
            Assert.Equal(screens["Budge"], screens["Sideways"]);
            Assert.Equal(5, screens.Values.Distinct().Count());
        }

        [Fact]
        public void A_reference_makes_way_for_the_item_it_names_and_an_unknown_one_is_reported()
        {
            ProgramHost.Start();
            UIManager.NavigateTo("Links");

            Tap("About (reference)");

            var about = (WidgetBase)Root.TopViewController;
            Assert.Same(Item("About"), about.ApplicationItem);
            Assert.DoesNotContain(Root.ViewControllers, vc => vc is ReferenceController);

            var broken = new ApplicationItem(Guid.NewGuid(), "Broken", null) { Widget = "Reference" };
            broken["Reference"] = "Nowhere";
            UIManager.PushViewControllerDW(about, broken, false);
            UIApplication.RunUntilDone();
            Assert.Contains("Nowhere", UserMessage.LastMessage);
            Assert.Same(about, Root.TopViewController);
        }

        [Fact]
        public void A_placeholder_shows_the_colour_of_its_item_and_light_gray_without_a_valid_one()
        {
            ProgramHost.Start();
            UIManager.NavigateTo("Links");

            Tap("Coming soon");

            var placeholder = Assert.IsType<PlaceholderViewController>(Root.TopViewController);
            Assert.Equal(UIColor.FromRGB(0x33, 0x66, 0x99), placeholder.View.BackgroundColor);
            Assert.Contains("title=\"Coming soon\"", UIApplication.DescribeScreen());

            var later = new ApplicationItem(Guid.NewGuid(), "Later", null) { Widget = "Placeholder" };
            later["BackgroundColorCode"] = "blue";
            Assert.Equal(UIColor.LightGray, later.LoadViewController(Root).View.BackgroundColor);
        }

        [Fact]
        public void The_link_list_shows_the_items_of_its_page_and_opens_the_url_of_the_chosen_one()
        {
            ProgramHost.Start();
            UIManager.NavigateTo("Links");
            var links = Assert.IsType<UrlsViewcontroller>(Root.TopViewController);
            foreach (var caption in new[] { "Our site", "About (reference)", "Coming soon" })
                Assert.NotNull(Find(links.View, caption));

            Tap("Our site");

            Assert.Equal("http://localhost/", UIApplication.SharedApplication.OpenedUrls.Last().AbsoluteString);
            Assert.Same(links, Root.TopViewController);
        }
    }
}
