using System.Linq;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class DataListRefreshTests
    {
        [Fact]
        public void Pulling_the_data_list_down_refreshes_it_and_shows_when_it_was_updated()
        {
            Start(input: "tap News\n");
            var list = Assert.IsType<Widgets.DLController>(Root.TopViewController);
            var control = Assert.IsType<Widgets.DataList.DLListControl>(list.CurrentView);
            var refresh = control.TableView.Subviews.OfType<TodayUIRefreshControl>().Single();
            var labels = refresh.Subviews.OfType<UILabel>().ToList();
            Assert.Equal("Pull down to refresh", labels[0].Text);
            Assert.Null(labels[1].Text);

            refresh.SendActionForControlEvents(UIControlEvent.ValueChanged);
            UIApplication.RunUntilDone();

            // The refresh has finished: the pull text is back and the time of the update is shown.
            Assert.Equal("Pull down to refresh", labels[0].Text);
            Assert.StartsWith("Last updated: ", labels[1].Text);
            Assert.NotNull(Find(control.TableView, "Welcome to the sample app"));
        }
    }
}
