using System.Linq;
using Pelvedor.Widgets.Lookup;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class LookupFilterTests
    {
        [Fact]
        public void The_lookups_filter_button_opens_the_filter_screen_with_its_letters_and_clear()
        {
            StartBackend();
            var screens = Start(input: "tap Find a place\ntap Filter\n");

            var filterScreen = screens.Substring(screens.IndexOf("> tap Filter"));
            Assert.Contains("title=\"Clear\"", filterScreen);
            Assert.Contains("text=\"A\"", filterScreen);
            Assert.Contains("text=\"Z\"", filterScreen);
            Assert.IsType<LookupFilterController>(Root.TopViewController);
        }

        [Fact]
        public void Clearing_the_filters_resets_the_filter_items_sources_and_goes_back_to_all_rows()
        {
            StartBackend();
            Start(input: "tap Find a place\ntap Filter\n");
            var filter = Assert.IsType<LookupFilterController>(Root.TopViewController);
            var item = filter.ApplicationItem;
            item.GetAppItem<UsherDataSource>().DataContent = "usher rows";
            item.GetAppItem<RssDataSource>().DataContent = "feed";
            item.GetAppItem<CustomDataSource>().DataContent = "filtered rows";
            var jams = item.GetAppItem<JAMSDataSource>();
            jams.lookupResult = new LookupResult { Value = "1", DisplayValue = "Harbour hall" };
            jams.Theme.Properties["LookupUrl"] = "Places?Name=Harbour";
            var remote = item.GetAppItem<RemoteDataSource>();
            remote.MCD = new MCD { JsonUrl = "Places.json" };
            remote.Url = "Places.json";
            filter.Theme.Properties["Filter"] = "H";

            All(filter.View).OfType<UIButton>().Single(b => b.Title(UIControlState.Normal) == "Clear").SendActionForControlEvents(UIControlEvent.TouchUpInside);
            UIApplication.RunUntilDone();

            Assert.Null(item.GetAppItem<UsherDataSource>().DataContent);
            Assert.Null(item.GetAppItem<RssDataSource>().DataContent);
            Assert.NotNull(filter.PreviousValues);
            Assert.Same(filter.PreviousValues, item.GetAppItem<CustomDataSource>().DataContent);
            Assert.Null(jams.lookupResult);
            Assert.False(jams.Theme.Properties.ContainsKey("LookupUrl"));
            Assert.Null(remote.MCD);
            Assert.Null(remote.Url);
            Assert.False(filter.Theme.Properties.ContainsKey("Filter"));
            var lookup = Assert.IsType<LookupController>(Root.TopViewController);
            RunUntil(() => Find(lookup.View, "City museum") != null);
            Assert.NotNull(Find(lookup.View, "Harbour hall"));
        }

        [Fact]
        public void Closing_the_filter_screen_with_the_filter_unchanged_attaches_nothing_to_the_lookup()
        {
            StartBackend();
            var screens = Start(input: "tap Find a place\ntap Filter\ntap Images/Close.png\n");

            Assert.Contains("title=\"Filter\"", screens.Substring(screens.IndexOf("> tap Images/Close.png")));
            var lookup = Assert.IsType<LookupController>(Root.TopViewController);
            Assert.IsType<AMFilter>(Assert.Single(lookup.Item.Data.collection).GetDataSourceObject());
        }

        [Fact]
        public void Closing_the_filter_screen_on_a_set_filter_attaches_a_copy_of_it_to_the_lookup()
        {
            StartBackend();
            Start(input: "tap Find a place\n");
            var lookup = Assert.IsType<LookupController>(Root.TopViewController);
            var original = new AMFilter { FilterOn = "Name", FilterValue = "H" };
            lookup.Item.Add(original);
            All(lookup.View).OfType<UIButton>().Single(b => b.Title(UIControlState.Normal) == "Filter").SendActionForControlEvents(UIControlEvent.TouchUpInside);
            UIApplication.RunUntilDone();
            var filter = Assert.IsType<LookupFilterController>(Root.TopViewController);

            All(filter.View).OfType<UIButton>().Single(b => b.CurrentImage?.Name == "Images/Close.png").SendActionForControlEvents(UIControlEvent.TouchUpInside);
            UIApplication.RunUntilDone();

            Assert.IsType<LookupController>(Root.TopViewController);
            var copy = (AMFilter)lookup.Item.Data.collection.Last().GetDataSourceObject();
            Assert.NotSame(original, copy);
            Assert.Equal("Name", copy.FilterOn);
            Assert.Equal("H", copy.FilterValue);
        }

        [Fact]
        public void A_name_filter_keeps_the_rows_that_sort_after_or_before_its_value_as_its_operator_says()
        {
            var rows = new[] { "c", "m", "x" }.Select(n => new CMSListContent { Name = n }).ToList();
            System.Func<AMFilter.Operator, string> kept = op =>
                string.Join(",", rows.Where(new AMFieldFilter("Name", op, "m").Function).Select(r => r.Name));

            Assert.Equal("x", kept(AMFilter.Operator.Greater));
            Assert.Equal("m,x", kept(AMFilter.Operator.GreaterOrEqual));
            Assert.Equal("c", kept(AMFilter.Operator.Smaller));
            Assert.Equal("c,m", kept(AMFilter.Operator.SmallerOrEqual));
        }
    }
}
