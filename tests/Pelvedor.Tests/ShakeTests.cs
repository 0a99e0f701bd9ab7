using System.Linq;
using Pelvedor.Services;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class ShakeTests
    {
        [Fact]
        public void The_shake_screen_lists_the_requests_received()
        {
            var shaker = (ShakerService)Shaker.Instance;
            shaker.Invitations.Clear();
            // A request the shaker hub delivered.
            shaker.Invitations.Add(new ShakeInfo { Name = "Anna", Id = "anna-1", DeviceId = "device-anna" });
            var output = Start(input: "tap Device features\ntap Shake requests\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("title=\"Shake requests\"", screens[2]);
            Assert.Contains("DWViewHolderCell", screens[2]);
            var list = Assert.IsType<ShakeRequestsViewController>(Root.TopViewController);
            var row = list.Data.Single();
            Assert.Equal("Anna", row.Name);
            Assert.False((bool)row[Settings.ISCHECKEDZ]);
        }
    }
}
