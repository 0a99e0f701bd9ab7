using System;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class QRHistoryTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, StringSplitOptions.None);

        [Fact]
        public void The_scan_history_opens_and_holds_no_scans_since_the_scanner_keeps_none()
        {
            var screens = Screens(Start(input: "tap Device features\ntap QR scanner\nscan {\"address\":\"harbour-1\",\"signature\":\"7d2c91\"}\nback\ntap Scan history\n"));

            var history = screens[5];
            Assert.Contains("title=\"Scan history\"", history);
            Assert.Contains("UITableView", history);
            Assert.DoesNotContain("harbour-1", history);
            Assert.DoesNotContain("UILabel", history.Substring(0, history.IndexOf("UINavigationBar")));
        }
    }
}
