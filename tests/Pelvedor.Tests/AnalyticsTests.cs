using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class AnalyticsTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static object Field(object owner, string name) => (owner as System.Type ?? owner.GetType()).GetField(name, Private).GetValue(owner is System.Type ? null : owner);

        [Fact]
        public void The_screens_entered_are_queued_as_google_analytics_hits_and_nothing_is_sent()
        {
            Start(input: "tap About us\n");

            var externals = Field(Field(typeof(Analytics), "Current"), "externals");
            var provider = Assert.IsType<GoogleAnalyticsProvider>(((List<IAnalytics>)Field(externals, "Providers")).Single());
            var client = Field(provider, "ga");
            var hits = ((Queue<string>)Field(client, "packets")).ToList();
            Assert.Contains(hits, h => h.Contains("&utmpn=InApp/" + Item("About").Id));
            Assert.All(hits, h => Assert.Contains("&utmac=UA-000000-1", h));
            Assert.Null(Field(client, "client"));
        }
    }
}
