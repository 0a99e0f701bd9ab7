using System;
using System.Linq;
using CoreGraphics;
using Pelvedor.Controls;
using Pelvedor.Widgets.Lookup;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class LookupTests
    {
        [Fact]
        public void A_lookup_field_gets_the_value_of_the_row_picked_from_the_backends_rows()
        {
            StartBackend();
            var screens = Start(input: "tap Find a place\nback\n");
            Assert.Contains("text=\"Old lighthouse\"", screens);
            var field = new DWLookupField(CGRect.Empty) { ProviderName = "Place" };

            field.Subviews.OfType<DWButton>().Single().SendActionForControlEvents(UIControlEvent.TouchUpInside);
            var lookup = Assert.IsType<LookupController>(Root.TopViewController);
            RunUntil(() => Find(lookup.View, "Harbour hall") != null);
            UIView cell = Find(lookup.View, "Harbour hall");
            while (!(cell is UITableViewCell))
                cell = cell.Superview;
            UIView table = cell.Superview;
            while (!(table is UITableView))
                table = table.Superview;
            ((UITableView)table).TapRow(((UITableView)table).IndexPathForCell((UITableViewCell)cell));
            UIApplication.RunUntilDone();

            Assert.Equal("5b8e1f40-2a6c-4d1e-9b7a-1c2d3e4f5a01", field.Text);
            Assert.IsNotType<LookupController>(Root.TopViewController);
        }
    }
}
