using System;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class LockTests
    {
        static string[] Screens(string output) => output.Split(new[] { "\n> " }, StringSplitOptions.None);

        [Fact]
        public void A_PIN_locked_page_refuses_a_wrong_PIN_opens_on_the_right_one_and_stays_open()
        {
            var screens = Screens(Start(input: "tap Locked pages\ntap PIN page\ntap 1\ntap 1\ntap 1\ntap 1\ntap 1\ntap 2\ntap 3\ntap 4\nback\ntap PIN page\n"));

            Assert.Contains("LCPinCodeControl", screens[2]);
            Assert.Contains("text=\"Enter the PIN\"", screens[2]);
            Assert.Contains("text=\"PASSWORD INVALID\"", screens[6]);
            Assert.Contains("LCPinCodeControl", screens[6]);
            Assert.DoesNotContain("LCPinCodeControl", screens[10]);
            Assert.Contains("The secret behind the PIN", screens[10]);
            Assert.DoesNotContain("LCPinCodeControl", screens[12]);
        }

        [Fact]
        public void A_QR_locked_page_opens_only_on_a_scan_of_its_code()
        {
            var screens = Screens(Start(input: "tap Locked pages\ntap QR page\nscan wrong\ntap Scan the QR code to unlock this page. Tap here to scan again.\nscan harbour-gate\n"));

            Assert.Contains("image=\"QR.png\"", screens[2]);
            Assert.DoesNotContain("UIAlertView", screens[2]);
            Assert.Contains("LCQRCodeScannerControl", screens[3]);
            Assert.DoesNotContain("LCQRCodeScannerControl", screens[5]);
            Assert.Contains("The secret behind the QR code", screens[5]);
        }
    
        [Fact]
        public void An_authorization_lock_sends_a_stranger_to_sign_in_and_opens_only_for_a_user_of_its_level()
        {
            StartBackend();
            var screens = Screens(Start(input: "tap Locked pages\ntap Members page\ntap Freischalten...\ntype name@example.com=demo@example.com\ntype Password=demo123\ntap Login\n"
                + "tap Freischalten...\nback\ntap Staff page\ntap Freischalten...\n"));

            Assert.Contains("title=\"Login\"", screens[3]);
            Assert.Contains("LCAuthorizationControl", screens[6]);
            Assert.DoesNotContain("LCAuthorizationControl", screens[7]);
            Assert.Contains("The secret of the members", screens[7]);
            // The demo user's level is 1; the staff page asks for 20.
            Assert.Contains("LCAuthorizationControl", screens[10]);
        }
    
        [Fact]
        public void A_password_lock_sends_a_wrong_password_back_and_opens_on_the_right_one()
        {
            var screens = Screens(Start(input: "tap Locked pages\ntap Password page\ntype Password=wrong\ntap Unlock\ntap Password page\ntype Password=open sesame\ntap Unlock\n"));

            Assert.Contains("LCPasswordControl", screens[2]);
            Assert.Contains("title=\"Locked pages\"", screens[4]);
            Assert.Contains("LCPasswordControl", screens[5]);
            Assert.DoesNotContain("LCPasswordControl", screens[7]);
            Assert.Contains("The secret behind the password", screens[7]);
        }
    
        [Fact]
        public void A_location_lock_stays_locked_elsewhere_and_opens_at_its_place()
        {
            string[] screens;
            try
            {
                screens = Screens(Start(input: "tap Locked pages\ntap Harbour page\nlocation 52.50,4.70\nlocation 52.3701,4.8901\ntap OK\n"));
            }
            finally
            {
                CoreLocation.CLLocationManager.SetDeviceLocation(null);
            }

            Assert.Contains("LCLocationControl", screens[3]);
            Assert.DoesNotContain("UIAlertView", screens[3]);
            Assert.Contains("You are at the place of this page", screens[4]);
            Assert.DoesNotContain("LCLocationControl", screens[5]);
            Assert.Contains("The secret of the harbour", screens[5]);
        }
    }
}
