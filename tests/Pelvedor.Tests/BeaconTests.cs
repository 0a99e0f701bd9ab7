using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class BeaconTests
    {
        const string Sample = "B9407F30-F5F8-466E-AFF9-25556B57FE6E";

        static string[] Screens(string input) => Start(input: input).Split(new[] { "\n> " }, System.StringSplitOptions.None);

        [Fact]
        public void A_beacon_in_range_runs_the_lists_onbeacondetected_script()
        {
            var screens = Screens("beacon " + Sample + " 1 1 Near\n");

            Assert.Contains("Beacon: Entrance", screens[1]);
            Assert.Contains("title=\"About us\"", screens[1]);
        }

        [Fact]
        public void A_beacon_runs_its_script_again_only_when_its_range_changes_and_only_its_own()
        {
            var screens = Screens("beacon " + Sample + " 1 2 Immediate\nbeacon " + Sample + " 1 2 Immediate\nbeacon " + Sample + " 1 2 Far\nbeacon " + Sample + " 1 2 Immediate\nbeacon " + Sample + " 7 7 Near\n");

            Assert.Contains("Beacon: Stage", screens[1]);
            Assert.DoesNotContain("Beacon: Entrance", screens[1]);
            Assert.DoesNotContain("Beacon:", screens[2]);
            // Far is not the Stage's range (Immediate): no list row is the main beacon there.
            Assert.DoesNotContain("Beacon:", screens[3]);
            Assert.Contains("Beacon: Stage", screens[4]);
            // A beacon that no row of the list names.
            Assert.DoesNotContain("Beacon:", screens[5]);
        }
    }
}
