using System;
using System.Collections.Generic;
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

        [Fact]
        public void A_fix_after_the_app_goes_to_the_background_becomes_the_last_known_location()
        {
            CoreLocation.CLLocationManager.SetDeviceLocation(null);
            try
            {
                ProgramHost.Start(input: "location 52.37,4.89\nbackground\n");
                Assert.Equal(52.37, ContextService.Context.UserLatitude, 5);
                Assert.Equal(4.89, ContextService.Context.UserLongitude, 5);
            }
            finally
            {
                CoreLocation.CLLocationManager.SetDeviceLocation(null);
            }
        }

        [Fact]
        public void Entering_and_leaving_a_monitored_region_reach_the_location_service_listeners()
        {
            CoreLocation.CLLocationManager.SetDeviceLocation(null);
            ProgramHost.Start();
            var location = ServiceLocator.Get<IUserLocationService>();
            var events = new List<string>();
            location.DidEnterRegion += (s, e) => events.Add("enter");
            location.DidLeaveRegion += (s, e) => events.Add("leave");
            location.StartMonitoringForRegion(52.3731, 4.8926, 200, "Dam");

            // 5 km away, then on the square (twice: no second entry), then 300 m away.
            CoreLocation.CLLocationManager.SetDeviceLocation(new CoreLocation.CLLocation(52.33, 4.89));
            CoreLocation.CLLocationManager.SetDeviceLocation(new CoreLocation.CLLocation(52.3731, 4.8926));
            CoreLocation.CLLocationManager.SetDeviceLocation(new CoreLocation.CLLocation(52.3735, 4.8930));
            CoreLocation.CLLocationManager.SetDeviceLocation(new CoreLocation.CLLocation(52.3758, 4.8926));
            Assert.Equal(new[] { "enter", "leave" }, events);

            // A region no longer monitored raises nothing.
            location.StopMonitoringForRegion("Dam");
            CoreLocation.CLLocationManager.SetDeviceLocation(new CoreLocation.CLLocation(52.3731, 4.8926));
            CoreLocation.CLLocationManager.SetDeviceLocation(null);
            Assert.Equal(2, events.Count);
        }

        sealed class Listener : INotifyEnterBackground
        {
            internal readonly List<string> Calls = new List<string>();

            public void OnAppEnterBackground() => Calls.Add("background");

            public void OnAppLeaveBackground()
            {
                Calls.Add("foreground");
                // The app drops its listeners once back in front.
                UIApplication.SharedApplication.BeginInvokeOnMainThread(() => ((AppDelegate)UIApplication.SharedApplication.Delegate).RegisterForBackgroundNotifications(this));
            }
        }

        sealed class Effects : Runtime.IEffectService
        {
            internal readonly List<SendAction> Sent = new List<SendAction>();

            public void SendAction(SendAction action, WidgetBase page) => Sent.Add(action);
        }

        [Fact]
        public void Every_stay_in_the_background_runs_the_listeners_and_the_screen_event()
        {
            ProgramHost.Start();
            var listener = new Listener();
            ((AppDelegate)UIApplication.SharedApplication.Delegate).RegisterForBackgroundNotifications(listener);
            var effects = new Effects();
            ServiceLocator.Default.RegisterInstance(typeof(Runtime.IEffectService), effects, null, null);

            var app = UIApplication.SharedApplication;
            for (int i = 0; i < 2; i++)
            {
                app.Delegate.DidEnterBackground(app);
                UIApplication.RunUntilDone();
                app.Delegate.WillEnterForeground(app);
                UIApplication.RunUntilDone();
            }

            Assert.Equal(new[] { "background", "foreground", "background", "foreground" }, listener.Calls);
            Assert.Equal(new[] { "DidEnterBackground", "DidEnterBackground" }, effects.Sent.Select(a => a.ToString()));
        }
    }
}
