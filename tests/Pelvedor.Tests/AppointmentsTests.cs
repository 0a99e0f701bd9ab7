using System.IO;
using System.Net;
using System.Threading.Tasks;
using Pelvedor.Services;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class AppointmentsTests
    {
        static CMSListContent Row(string id)
        {
            var row = new CMSListContent();
            row["Id"] = id;
            return row;
        }

        static readonly CMSListContent Location = Row("c683ca37-ce99-59f6-a739-849e5e8317d4");
        static readonly CMSListContent Type = Row("3f1c2a10-7d4e-4c55-9a0b-0a1d2e3f4a01");
        static readonly CMSListContent Resource = Row("8b2d4e6f-1a3c-4e5f-8a7b-9c0d1e2f3a02");

        static async Task<int> OfferedSlots()
        {
            using (var client = new WebClient())
            {
                var xml = await client.DownloadStringTaskAsync(ApplicationTypeProvider.Appointments.GetTimeSlotsUrl(null, Location, Type, Resource));
                return xml.Split(new[] { "<AppointmentTimeSlots>" }, System.StringSplitOptions.None).Length - 1;
            }
        }

        static string ScreenAfter(string output, string command)
        {
            var start = output.IndexOf("> " + command + "\n", System.StringComparison.Ordinal);
            var end = output.IndexOf("\n> ", start + 1, System.StringComparison.Ordinal);
            return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
        }

        [Fact]
        public void The_wizard_goes_from_a_location_to_its_types_to_a_resource_to_the_time_step()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-appointments-"), input: "tap Appointments\ntap Harbour office\ntap Consultation\ntap Anna Jansen\n");

            // The locations, less the one the portal marks hidden.
            var locations = ScreenAfter(output, "tap Appointments");
            Assert.Contains("title=\"Choose a location\"", locations);
            Assert.Contains("text=\"Harbour office\"", locations);
            Assert.Contains("text=\"City office\"", locations);
            Assert.DoesNotContain("text=\"Old office\"", locations);

            // The types of the Harbour office's service group only.
            var types = ScreenAfter(output, "tap Harbour office");
            Assert.Contains("title=\"Choose a type\"", types);
            Assert.Contains("text=\"Consultation\"", types);
            Assert.Contains("text=\"Check-up\"", types);
            Assert.DoesNotContain("text=\"Repair\"", types);

            // The resource configured for the chosen type.
            var resources = ScreenAfter(output, "tap Consultation");
            Assert.Contains("title=\"Choose with whom\"", resources);
            Assert.Contains("text=\"Anna Jansen\"", resources);
            Assert.DoesNotContain("text=\"Bas de Wit\"", resources);

            // The time step opens in the calendar around the time-slot widget.
            Assert.Contains("title=\"Choose a time\"", ScreenAfter(output, "tap Anna Jansen"));
            var calendar = Assert.IsType<Pelvedor.Widgets.DataList.MCCalendarController>(Root.TopViewController);
            Assert.IsType<Pelvedor.Widgets.Appointments.AvailableTimeSlotsController>(calendar.ChildViewControllers[0]);
        }

        [Fact]
        public async Task A_slot_booked_on_the_time_step_is_kept_by_the_backend_no_longer_offered_and_its_event_added_to_the_calendar()
        {
            var backend = StartBackend();
            Assert.Equal(3, await OfferedSlots());
            var title = "Consultation " + System.Guid.NewGuid().ToString("N");

            var output = Start(CopySample("pelvedor-appointments-"), input: "tap Appointments\ntap Harbour office\ntap Consultation\ntap Anna Jansen\n"
                + "tap 09:30 - 10:00\ntype Name=Ann\ntype E-mail=ann@example.com\ntype Phone=0612345678\ntap Schedule appointment\ntype Title=" + title + "\ntap Add\n");

            Assert.Contains("text=\"09:30 - 10:00\"", ScreenAfter(output, "tap Anna Jansen"));
            Assert.Contains("title=\"Book\"", ScreenAfter(output, "tap 09:30 - 10:00"));
            RunUntil(() => File.ReadAllText(Path.Combine(backend.DataFolder, "tables", "AppointmentTimeSlots.xml")).Contains("ann@example.com"));
            Assert.Equal(2, await OfferedSlots());
            Assert.Contains("<CustomerEmail>ann@example.com</CustomerEmail>", File.ReadAllText(Path.Combine(backend.DataFolder, "tables", "AppointmentTimeSlots.xml")));
            // After the booking the event editor opens (access granted); Add keeps the event in the device's calendar.
            Assert.Contains("title=\"New Event\"", ScreenAfter(output, "tap Schedule appointment"));
            Assert.Contains("<Title>" + title + "</Title>", File.ReadAllText(EventKit.EKEventStore.EventsFile));
        }

        [Fact]
        public async Task A_booking_the_portal_refuses_is_a_failure_and_an_unreachable_portal_an_exception()
        {
            var backend = StartBackend();
            var portal = System.Environment.GetEnvironmentVariable("PELVEDOR_PORTAL_URL");
            var slot = Row("b1e0c7a2-5d11-4c3e-9f21-0c6a1b2d3e01");
            try
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_PORTAL_URL", portal + "missing/");
                var refused = await ApplicationTypeProvider.Appointments.ScheduleAppointment(slot, Location, Type, Resource, "Ann", "ann@example.com", null, null);
                Assert.Equal(ExternalWebCallResult.ResultType.Failure, refused.Result);
                Assert.Equal(404, refused.Response.StatusCode);

                backend.Stop();
                var unreachable = await ApplicationTypeProvider.Appointments.ScheduleAppointment(slot, Location, Type, Resource, "Ann", "ann@example.com", null, null);
                Assert.Equal(ExternalWebCallResult.ResultType.Exception, unreachable.Result);
            }
            finally
            {
                System.Environment.SetEnvironmentVariable("PELVEDOR_PORTAL_URL", portal);
            }
        }
    }
}
