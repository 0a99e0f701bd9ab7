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
        public void A_code_that_cannot_be_checked_says_so()
        {
            StartBackend().Stop();
            var screens = Screens(Start(input: "tap Device features\ntap QR scanner\nscan " + Issued + "\n"));

            Assert.Contains("The code could not be checked", screens[3]);
        }
    }
}
