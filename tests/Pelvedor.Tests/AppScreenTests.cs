using System;
using System.Linq;
using Pelvedor.Services;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class AppScreenTests
    {
        [Fact]
        public void Call_asks_for_the_number_of_the_setting_and_dials_it_on_a_device_that_cannot_call()
        {
            var output = ProgramHost.Start(input: "tap Call us\ntap Ja\n");

            Assert.Contains("Wilt u het volgende nummer bellen: +31201234567", output);
            var dialled = UIApplication.SharedApplication.OpenedUrls.Last();
            Assert.Equal("tel:+31201234567", dialled.AbsoluteString);
            Assert.False(UIApplication.SharedApplication.CanOpenUrl(dialled));
        }

        [Fact]
        public void Call_declined_with_Nee_goes_back_without_dialling()
        {
            var output = ProgramHost.Start(input: "tap Call us\ntap Nee\n");

            Assert.DoesNotContain(UIApplication.SharedApplication.OpenedUrls, u => u.Scheme == "tel");
            Assert.Contains("text=\"Call us\"", output.Substring(output.LastIndexOf("> tap Nee", StringComparison.Ordinal)));
            Assert.Single(Root.ViewControllers);
        }

        [Fact]
        public void A_currency_named_by_its_code_is_kept_as_the_apps_own_code_and_an_unknown_one_gives_the_default()
        {
            ProgramHost.Start();
            var app = ContextService.Context.GetApplicationOrNull();

            app.Settings["DefaultCurrencyRegionCode"] = "EUR";
            Assert.Same(ZioCurrencyInfoIOS.Default, app.GetCulturalCurrency());
            Assert.Equal("IV", app.DefaultCurrencyRegionCode);

            app.Settings["DefaultCurrencyRegionCode"] = "XYZ";
            Assert.Same(ZioCurrencyInfoIOS.Default, app.DefaultCurrency());
            Assert.Equal("XYZ", app.DefaultCurrencyRegionCode);
        }
    }
}
