using System.Data;
using System.IO;
using System.Linq;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class DataListRefreshTests
    {
        [Fact]
        public void Pulling_the_data_list_down_shows_the_backends_changed_rows_and_when_it_was_updated()
        {
            var backend = StartBackend();
            Start(CopySample("pelvedor-refresh-"), input: "tap News\n");
            var list = Assert.IsType<Widgets.DLController>(Root.TopViewController);
            var control = Assert.IsType<Widgets.DataList.DLListControl>(list.CurrentView);
            var refresh = control.TableView.Subviews.OfType<TodayUIRefreshControl>().Single();
            var labels = refresh.Subviews.OfType<UILabel>().ToList();
            Assert.Equal("Pull down to refresh", labels[0].Text);
            Assert.Null(labels[1].Text);
            Assert.NotNull(Find(control.TableView, "Harbour bridge reopens after repairs"));

            var news = new DataSet();
            var file = Path.Combine(backend.DataFolder, "tables", "News.xml");
            news.ReadXml(file, XmlReadMode.ReadSchema);
            news.Tables[0].Rows[0]["Name"] = "Harbour bridge closes again";
            news.WriteXml(file, XmlWriteMode.WriteSchema);
            refresh.SendActionForControlEvents(UIControlEvent.ValueChanged);
            RunUntil(() => Find(control.TableView, "Harbour bridge closes again") != null);

            // The refresh has finished: the pull text is back and the time of the update is shown.
            Assert.NotNull(Find(control.TableView, "Harbour bridge closes again"));
            Assert.Equal("Pull down to refresh", labels[0].Text);
            Assert.StartsWith("Last updated: ", labels[1].Text);
        }
    }
}
