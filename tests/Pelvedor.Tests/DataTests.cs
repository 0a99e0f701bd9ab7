using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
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
    
        [Fact]
        public void UStreamChannelSearchListsTheChannelAndItsVideosWithTheAppsKey()
        {
            var installation = ProgramHost.CopySample("pelvedor-ustream-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("<settings>", "<settings>\n    <setting name=\"UStream.DevKey\" value=\"k1\" />"));
            var listener = new HttpListener();
            var prefix = "http://127.0.0.1:" + (40000 + new Random().Next(10000)) + "/";
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); } catch (Exception) { return; }
                    var path = context.Request.Url.AbsolutePath;
                    var body = context.Request.QueryString["key"] != "k1" ? null
                        : path == "/search/channel/news" ? "{\"results\":[{\"id\":\"7\",\"title\":\"News channel\"}]}"
                        : path == "/channel/7/listAllVideos" ? "{\"data\":[{\"id\":\"71\",\"title\":\"Morning\"},{\"id\":\"72\",\"title\":\"Evening\"}]}"
                        : null;
                    context.Response.StatusCode = body == null ? 404 : 200;
                    var bytes = Encoding.UTF8.GetBytes(body ?? "");
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            System.Environment.SetEnvironmentVariable("PELVEDOR_USTREAM_URL", prefix);
            try
            {
                ProgramHost.Start(installation);
                var connector = (DataConnector<IDataSource>)Activator.CreateInstance(Widget.GetDataConnectorType("VideoNew", 4), true);

                var found = connector.Search("channel:news");

                Assert.NotNull(found);
                Assert.Equal(new[] { "7", "71", "72" }, found.Cast<DataSource<IVideo>>().Select(s => s.value.ContentId));
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_USTREAM_URL", null);
                listener.Stop();
            }
        }
    }
}
