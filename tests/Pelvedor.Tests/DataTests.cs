using System;
using System.Threading;
using Xunit;

namespace Pelvedor.Tests
{
    public class DataTests
    {
        /// <summary>
        /// The connector the registry gives for the widget and display, given its item, with the
        /// item's data source made.
        /// </summary>
        static DataConnector<IDataSource> Connector(ApplicationItem item, int display)
        {
            var type = Widget.GetDataConnectorType(item.Widget, display);
            Assert.NotNull(type);
            var connector = (DataConnector<IDataSource>)Activator.CreateInstance(type, true);
            connector.ApplicationItem = item;
            connector.InitializeDataSource();
            return connector;
        }

        /// <summary>
        /// Updates the source and waits for its completion; the completion's data object.
        /// </summary>
        static object Load(IDataSource source)
        {
            object result = null;
            var done = new ManualResetEventSlim();
            source.UpdateCompleted += (s, e) => { result = ((DataSourceUpdateCompletedEventArgs)e).DataObject; done.Set(); };
            source.UpdateFailed += (s, e) => done.Set();
            source.Update();
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            return result;
        }

        [Fact]
        public void MusicItemGivesItsFeedAddressWithoutFetchingIt()
        {
            var item = new ApplicationItem(Guid.NewGuid(), "Music", null) { Name = "Music", Widget = "Muziek" };
            item[Environment.WidgetPropertyNames.MuziekUrl] = "http://127.0.0.1:9/feed.rss";

            var source = Connector(item, 3).DataSource;

            Assert.IsType<MRDataSource>(source);
            Assert.Equal("http://127.0.0.1:9/feed.rss", Load(source));
            Assert.Equal("http://127.0.0.1:9/feed.rss", source.Result);
        }
    }
}
