using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class DataPathTests
    {
        [Fact]
        public void A_data_list_shows_the_backends_rows_and_its_kept_copy_when_the_backend_is_gone()
        {
            var backend = ProgramHost.StartBackend();
            var installation = ProgramHost.CopySample("pelvedor-data-");

            var online = ProgramHost.Start(installation, input: "tap News\n");
            backend.Stop();
            var offline = ProgramHost.Start(installation, input: "tap News\n");

            foreach (var output in new[] { online, offline })
            {
                var list = output.Substring(output.IndexOf("> tap News", StringComparison.Ordinal));
                Assert.Contains("text=\"Harbour bridge reopens after repairs\"", list);
                Assert.Contains("text=\"The old swing bridge carries traffic again from Monday.\"", list);
                Assert.DoesNotContain("Welcome to the sample app", list);
            }
        }
        [Fact]
        public void A_rows_image_comes_from_the_backend_by_its_id()
        {
            ProgramHost.StartBackend();
            ProgramHost.Start(ProgramHost.CopySample("pelvedor-image-"), input: "tap News\n");

            var cell = UIKit.UIApplication.SharedApplication.KeyWindow.Subviews.SelectMany(All).OfType<UIKit.UITableViewCell>()
                .First(c => c.TextLabel.Text == "Harbour bridge reopens after repairs");
            ProgramHost.RunUntil(() => cell.ImageView.Image.Size.Width == 64);
            Assert.Equal(new CoreGraphics.CGSize(64, 64), cell.ImageView.Image.Size);
        }


        static void WriteTable(Servers.Server backend, params object[][] rows)
        {
            var table = new DataTable("MessagesCategories");
            table.Columns.Add("Id", typeof(string));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Modified", typeof(DateTime));
            foreach (var row in rows)
                table.Rows.Add(row);
            var set = new DataSet("NewDataSet");
            set.Tables.Add(table);
            set.WriteXml(Path.Combine(backend.DataFolder, "tables", "MessagesCategories.xml"), XmlWriteMode.WriteSchema);
        }

        static WebcallDataSource Connect(bool skipMerge)
        {
            var connector = (DataConnector<IDataSource>)Activator.CreateInstance(Widget.GetDataConnectorType("MessagesCategories"), true);
            connector.ApplicationItem = new ApplicationItem { Id = Guid.NewGuid(), Name = "Categories", Widget = "MessagesCategories" };
            connector.InitializeDataSource();
            var source = (WebcallDataSource)connector.DataSource;
            source.SkipMerge = skipMerge;
            source.FileName = "MessagesCategories_" + skipMerge + ".xml";
            source.PrimaryKeys.Add("Id");
            return source;
        }

        static string[] Names(IDataSource source) => ((IEnumerable<CMSListContent>)source.Result).Select(c => c.Name).OrderBy(n => n).ToArray();

        [Fact]
        public void A_web_call_merges_changed_rows_into_its_kept_ones_by_key_unless_it_skips_the_merge()
        {
            var backend = ProgramHost.StartBackend();
            ProgramHost.Start(ProgramHost.CopySample("pelvedor-webcall-"));
            var old = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            WriteTable(backend, new object[] { "1", "Sports", old }, new object[] { "2", "Local", old });
            var merging = Connect(false);
            var replacing = Connect(true);
            merging.Update();
            replacing.Update();
            Assert.Equal(new[] { "Local", "Sports" }, Names(merging));

            // Row 2 is gone from the backend, row 1 renamed and row 3 added since.
            var changed = DateTime.UtcNow.AddMinutes(5);
            WriteTable(backend, new object[] { "1", "Sport", changed }, new object[] { "3", "Traffic", changed });
            merging.Update(true);
            replacing.Update(true);

            Assert.Equal(new[] { "Local", "Sport", "Traffic" }, Names(merging));
            Assert.Equal(new[] { "Sport", "Traffic" }, Names(replacing));

            // Without the backend a new source shows the kept rows and reports the failure.
            backend.Stop();
            var offline = Connect(false);
            object failure = null;
            offline.UpdateFailed += (sender, e) => failure = ((UnhandledExceptionEventArgs)e).ExceptionObject;
            offline.Update();
            Assert.IsAssignableFrom<System.Net.WebException>(failure);
            Assert.Equal(new[] { "Local", "Sport", "Traffic" }, Names(offline));
        }
    }
}