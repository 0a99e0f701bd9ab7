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
    }
}
