using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Foundation;
using Newtonsoft.Json.Linq;
using Pelvedor.Services;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class ShakeTests
    {
        [Fact]
        public void The_shake_screen_lists_the_requests_received()
        {
            PelveDorProvider.Instance.PreferenceBag["Shaker_IntroductionDisplayed"] = true;
            var shaker = (ShakerService)Shaker.Instance;
            shaker.Invitations.Clear();
            // A request the shaker hub delivered.
            shaker.Invitations.Add(new ShakeInfo { Name = "Anna", Id = "anna-1", DeviceId = "device-anna" });
            var output = Start(input: "tap Device features\ntap Shake requests\n");

            var screens = output.Split(new[] { "\n> " }, System.StringSplitOptions.None);
            Assert.Contains("title=\"Shake requests\"", screens[2]);
            Assert.Contains("DWViewHolderCell", screens[2]);
            var list = Assert.IsType<ShakeRequestsViewController>(Root.TopViewController);
            var row = list.Data.Single(r => r.Name == "Anna");
            Assert.False((bool)row[Settings.ISCHECKEDZ]);
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// The shaker hub's replacement and its time server on free ports, with a shake of Bram
        /// already made; the sample pointed at them.
        /// </summary>
        static (Servers.Server, string) ShakerHub()
        {
            System.Environment.SetEnvironmentVariable("PELVEDOR_TIMESERVER_PORT", FreePort().ToString());
            var backend = StartBackend();
            File.WriteAllText(Path.Combine(backend.DataFolder, "shaker", "hub.json"), "{ \"WindowSeconds\": 600 }");
            var installation = CopySample("shake-");
            var definition = Path.Combine(installation, "SAMPLE", "application.xml");
            File.WriteAllText(definition, File.ReadAllText(definition).Replace("http://127.0.0.1:8085/shaker", backend.BaseAddress + "shaker"));
            using (var client = new WebClient())
                client.UploadString(backend.BaseAddress + "shaker/shake", "{\"Id\":\"m-bram\",\"Name\":\"Bram Jansen\",\"DeviceId\":\"device-bram\",\"Lat\":999999.0,\"Lng\":999999.0,\"GeoOffset\":1000.0}");
            PelveDorProvider.Instance.PreferenceBag["Shaker_IntroductionDisplayed"] = true;
            return (backend, installation);
        }

        [Fact]
        public void A_shake_reaches_the_hub_and_the_user_confirms_the_request_picked()
        {
            var (backend, installation) = ShakerHub();

            Start(installation, 1000, "tap Device features\ntap Shake requests\nshake\ntap Shake requests\n");
            RunUntil(() => (Root.TopViewController as ShakeRequestsViewController)?.Data.Any(r => r.Name == "Bram Jansen") == true);
            var list = Assert.IsType<ShakeRequestsViewController>(Root.TopViewController);
            var shakes = JArray.Parse(File.ReadAllText(Path.Combine(backend.DataFolder, "shaker", "shakes.json")));
            var self = (string)shakes.Last["Id"];
            Assert.NotEqual("m-bram", self);

            var index = list.Data.ToList().FindIndex(r => r.Name == "Bram Jansen");
            list.TableView.Source.RowSelected(list.TableView, NSIndexPath.FromRowSection(index, 0));
            UIApplication.RunUntilDone();
            var confirm = All(list.View).OfType<UIButton>().Single(b => b.Title(UIControlState.Normal) == "Confirm Selected");
            Assert.False(confirm.Hidden);
            confirm.SendActionForControlEvents(UIControlEvent.TouchUpInside);

            var answers = Path.Combine(backend.DataFolder, "shaker", "confirmations.json");
            RunUntil(() => JArray.Parse(File.ReadAllText(answers)).Count > 0);
            var answer = (JObject)JArray.Parse(File.ReadAllText(answers)).Single();
            Assert.Equal("m-bram", (string)answer["Attendee"]);
            Assert.Equal(self, (string)answer["Member"]);
            Assert.True((bool)answer["Confirmed"]);
        }

        [Fact]
        public void The_hub_matches_only_shakes_within_its_window_and_takes_one_answer_a_request()
        {
            var backend = StartBackend();
            var shakes = Path.Combine(backend.DataFolder, "shaker", "shakes.json");
            // Bram shook a minute ago, outside the hub's window of 10 seconds; Anna just now.
            File.WriteAllText(shakes, "[{\"Id\":\"m-bram\",\"Name\":\"Bram\",\"At\":\"" + System.DateTime.UtcNow.AddMinutes(-1).ToString("o") + "\"}]");
            using (var client = new WebClient())
            {
                client.UploadString(backend.BaseAddress + "shaker/shake", "{\"Id\":\"m-anna\",\"Name\":\"Anna\"}");
                var matches = JArray.Parse(client.UploadString(backend.BaseAddress + "shaker/shake", "{\"Id\":\"m-self\",\"Name\":\"Me\",\"Lat\":52.0,\"Lng\":4.0,\"GeoOffset\":0.01}"));
                Assert.Equal(new[] { "m-anna" }, matches.Select(m => (string)m["Id"]));

                var refused = Assert.Throws<WebException>(() => client.UploadString(backend.BaseAddress + "shaker/confirm", "{\"Confirm\":\"m-self\",\"Deny\":\"m-self\",\"Attendee\":\"m-anna\"}"));
                Assert.Equal(HttpStatusCode.BadRequest, ((HttpWebResponse)refused.Response).StatusCode);
                var unknown = Assert.Throws<WebException>(() => client.UploadString(backend.BaseAddress + "shaker/confirm", "{\"Deny\":\"m-self\",\"Attendee\":\"m-nobody\"}"));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)unknown.Response).StatusCode);
            }
        }
    }
}
