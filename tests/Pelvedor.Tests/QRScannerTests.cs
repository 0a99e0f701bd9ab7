using System;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class QRScannerTests
    {
        const string Issued = "{\"address\":\"harbour-1\",\"signature\":\"7d2c91\",\"videoId\":\"harbour-tour\"}";

        static string[] Screens(string output) => output.Split(new[] { "\n> " }, StringSplitOptions.None);

        [Fact]
        public void A_scanned_code_is_checked_at_the_backend_and_the_scanner_goes_on()
        {
            StartBackend();
            var screens = Screens(Start(input: "tap Device features\ntap QR scanner\nscan hello\nscan " + Issued
                + "\ntap OK\nscan {\"address\":\"harbour-1\",\"signature\":\"forged\",\"videoId\":\"harbour-tour\"}\n"));

            Assert.Contains("title=\"QR scanner\"", screens[2]);
            Assert.Contains("ZXingScannerView", screens[2]);
            // Text that is no code is passed over and the scanner scans again.
            Assert.DoesNotContain("UIAlertView", screens[3]);
            Assert.Contains("This code is valid.", screens[4]);
            Assert.Contains("This code is not valid.", screens[6]);
        }

        [Fact]
        public void The_helpers_scanner_hands_the_code_to_the_page_the_app_names()
        {
            Start(input: "tap Device features\n");
            var home = (WidgetBase)Root.TopViewController;
            QRScanHelper.ExecuteQrCodescan(home, out _, null);
            UIKit.UIApplication.RunUntilDone();
            Assert.IsType<ZXing.Mobile.MobileBarcodeScanner>(Root.PresentedViewController);

            // The host's "scan ticket-4711".
            typeof(AVFoundation.HostCamera).GetMethod("Scan", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { "ticket-4711" });
            UIKit.UIApplication.RunUntilDone();

            Assert.Null(Root.PresentedViewController);
            var page = Assert.IsAssignableFrom<WidgetBase>(Root.TopViewController);
            Assert.Equal("About", page.ApplicationItem.Name);
            Assert.Equal("ticket-4711", page.GetArgument("qr-data"));
        }

        [Fact]
        public void A_code_that_cannot_be_checked_says_so()
        {
            StartBackend().Stop();
            var screens = Screens(Start(input: "tap Device features\ntap QR scanner\nscan " + Issued + "\n"));

            Assert.Contains("The code could not be checked", screens[3]);
        }
    }
}
