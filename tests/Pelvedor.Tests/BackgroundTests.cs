using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Pelvedor.IoC;
using Pelvedor.Services;
using UIKit;
using Xunit;

namespace Pelvedor.Tests
{
    /// <summary>
    /// The device's own events through the host: push registration and messages, local
    /// notifications, location fixes, going to the background and back, the designer's live preview.
    /// </summary>
    public class BackgroundTests
    {
        static string Hex(byte[] bytes) => BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();

        static XElement Device(Servers.Server backend)
        {
            var file = Path.Combine(backend.DataFolder, "push", "devices.xml");
            return XDocument.Load(file).Root.Elements("device").SingleOrDefault();
        }

        [Fact]
        public void Launch_registers_for_push_and_the_device_token_reaches_the_backend()
        {
            var backend = ProgramHost.StartBackend();
            ProgramHost.Start();
            ProgramHost.RunUntil(() => Device(backend) != null);

            var token = Hex(UIApplication.DeviceToken);
            Assert.Equal(token, ServiceLocator.Get<INotificationService>().NotificationToken);
            var device = Device(backend);
            Assert.Equal(token, (string)device.Attribute("token"));
            Assert.Equal(UIDevice.CurrentDevice.IdentifierForVendor.AsString(), (string)device.Attribute("identifier"));
            Assert.Equal("sample-app", (string)device.Attribute("application"));
        }

        [Fact]
        public void The_backend_keeps_one_entry_per_device_and_refuses_a_malformed_token()
        {
            var backend = ProgramHost.StartBackend();
            var url = backend.BaseAddress + "webservice.svc/AssignDevice";
            using (var client = new WebClient())
            {
                var first = new NameValueCollection { { "identifier", "phone-1" }, { "deviceToken", new string('a', 64) } };
                client.UploadValues(url, first);
                first["deviceToken"] = new string('b', 64);
                client.UploadValues(url, first);
                var error = Assert.Throws<WebException>(() => client.UploadValues(url, new NameValueCollection { { "identifier", "phone-2" }, { "deviceToken", "not-a-token" } }));
                Assert.Equal(HttpStatusCode.BadRequest, ((HttpWebResponse)error.Response).StatusCode);
            }
            Assert.Equal(new string('b', 64), (string)Device(backend).Attribute("token"));
        }

        [Fact]
        public void A_push_message_shows_its_alert_and_opens_its_content()
        {
            ProgramHost.StartBackend();
            var output = ProgramHost.Start(input: "push {\"data\":{\"alert\":\"New story\",\"contentId\":\"Stories\"}}\n");

            var screen = output.Substring(output.IndexOf("> push", StringComparison.Ordinal));
            Assert.Contains("Notice: New story", screen);
            Assert.Contains("title=\"Stories\"", screen);
            Assert.Contains("text=\"First story\"", screen);
        }

        [Fact]
        public void An_app_opened_from_a_push_message_opens_its_content_once_started()
        {
            ProgramHost.StartBackend();
            System.Environment.SetEnvironmentVariable("PELVEDOR_LAUNCH_PUSH", "{\"data\":{\"alert\":\"Read this\",\"contentId\":\"Stories\"}}");
            string output;
            try
            {
                output = ProgramHost.Start();
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_LAUNCH_PUSH", null);
            }
            Assert.Contains("title=\"Stories\"", output);
        }

        [Fact]
        public void A_local_notification_kept_across_a_restart_runs_its_action_when_it_fires()
        {
            var installation = ProgramHost.CopySample("local");
            ProgramHost.Start(installation);
            var id = Guid.NewGuid();
            ServiceLocator.Get<INotificationService>().CreateLocalNotification(id, "Read the stories", DateTime.Now.AddMinutes(1), "NavigateTo(\"Stories\")", new ArgumentStore());

            var output = ProgramHost.Start(installation, input: "local " + id + "\nback\nlocal " + id + "\n");
            var fired = output.Substring(output.IndexOf("> local", StringComparison.Ordinal));
            Assert.Contains("title=\"Stories\"", fired.Substring(0, fired.IndexOf("> back", StringComparison.Ordinal)));
            // It fired once and left the schedule.
            Assert.Contains("No local notification " + id + " is scheduled.", output);
        }
    }
}
