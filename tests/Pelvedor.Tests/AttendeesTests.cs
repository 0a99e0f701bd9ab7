using System;
using System.Linq;
using Pelvedor.Widgets.Attendees;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class AttendeesTests
    {
        const string LogIn = "tap Log in\ntype name@example.com=demo@example.com\ntype Password=demo123\ntap Login\n";

        [Fact]
        public void A_signed_in_user_keeps_the_login_goes_through_the_intro_by_the_apps_logic_and_opens_the_notes()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-attendees-"), idleMilliseconds: 1500, input: LogIn + "tap Attendees\ntap Stay logged in\ntap Login\ntap My notes\n");

            // Opened while signed in, the intro asks whether to log out; the user stays.
            var intro = output.Substring(output.IndexOf("> tap Attendees", StringComparison.Ordinal));
            Assert.Contains("title=\"Stay logged in\"", intro);
            Assert.Contains("title=\"Log out\"", intro);
            Assert.True(Pelvedor.DataModel.ApplicationUser.CurrentApplicationUser.IsLoggedIn);

            // Login sends the ATTabController event to the app's logic, which opens the attendees' tabs on
            // the replacement's attendees.
            var afterLogin = output.Substring(output.IndexOf("> tap Login", output.IndexOf("> tap Attendees", StringComparison.Ordinal), StringComparison.Ordinal));
            Assert.Contains("text=\"Chat with attendees\"", afterLogin);
            Assert.Contains("text=\"Anna de Vries\"", afterLogin);

            var tabs = Assert.IsType<ATTabController>(Root.TopViewController);
            var notes = Assert.IsType<ATNotesController>(tabs.SelectedViewController);
            Assert.Single(ProgramHost.All(notes.View).OfType<DWTextView>());
        }
        [Fact]
        public void A_guests_login_opens_the_log_in_and_once_signed_in_the_attendees_tabs()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-attendees-"), idleMilliseconds: 1500, input: "tap Attendees\ntap Login\ntype name@example.com=demo@example.com\ntype Password=demo123\ntap Login\n");

            Assert.Contains("title=\"Login\"", output.Substring(output.IndexOf("> tap Login", StringComparison.Ordinal)));
            Assert.True(Pelvedor.DataModel.ApplicationUser.CurrentApplicationUser.IsLoggedIn);
            Assert.IsType<ATTabController>(Root.TopViewController);
            Assert.Null(Root.PresentedViewController);
        }
            [Fact]
        public void An_attendee_row_opens_the_attendees_detail_whose_notes_button_opens_the_notes()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-attendees-"), idleMilliseconds: 1500, input: LogIn + "tap Attendees\ntap Stay logged in\ntap Login\ntap Bram Jansen\ntap Notes\n");

            var detail = output.Substring(output.IndexOf("> tap Bram Jansen", StringComparison.Ordinal));
            Assert.Contains("title=\"Bram Jansen\"", detail);
            Assert.Contains("title=\"Notes\"", detail);
            Assert.IsType<ATNotesController>(Root.TopViewController);
        }

        [Fact]
        public void The_chat_tab_shows_the_chat_under_the_tabs_and_back_returns_to_the_intro()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-attendees-"), idleMilliseconds: 1500, input: "tap Attendees\ntap Login\ntype name@example.com=demo@example.com\ntype Password=demo123\ntap Login\ntap Chat with attendees\nback\n");

            var chat = output.Substring(output.IndexOf("> tap Chat with attendees", StringComparison.Ordinal));
            Assert.Contains("text=\"Last message:\"", chat.Substring(0, chat.IndexOf("> back", StringComparison.Ordinal)));
            Assert.IsType<ATIntroductionController>(Root.TopViewController);
        }

        [Fact]
        public void An_attendees_chat_opens_the_conversation_with_that_attendee()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-attendees-"), idleMilliseconds: 1500, input: LogIn + "tap Attendees\ntap Stay logged in\ntap Login\ntap Bram Jansen\ntap Chat\nback\nback\n");

            var chat = output.Substring(output.IndexOf("> tap Chat", StringComparison.Ordinal));
            Assert.Contains("text=\"The slides are in the shared folder.\"", chat.Substring(0, chat.IndexOf("> back", StringComparison.Ordinal)));
            Assert.Contains("UINavigationBar (0, 20, 375, 44) title=\"Bram Jansen\"", output.Substring(output.LastIndexOf("> back", StringComparison.Ordinal)));
        }

        [Fact]
        public void A_wrong_password_at_the_attendees_login_signs_in_once_and_shows_one_alert()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-attendees-"), idleMilliseconds: 1500, input: "tap Attendees\ntap Login\ntype name@example.com=demo@example.com\ntype Password=wrong\ntap Login\n");

            var alerts = output.Substring(output.LastIndexOf("> tap Login", StringComparison.Ordinal)).Split(new[] { "text=\"Log in failed\"" }, StringSplitOptions.None);
            Assert.Equal(2, alerts.Length);
        }

        [Fact]
        public void Each_attendees_notes_show_the_note_kept_for_that_attendee_only()
        {
            StartBackend();
            var output = Start(CopySample("pelvedor-attendees-"), idleMilliseconds: 1500, input: LogIn + "tap Attendees\ntap Stay logged in\ntap Login\ntap Carla Smit\ntap Notes\ntype =Met at the ferry\nback\nback\ntap Anna de Vries\ntap Notes\nback\nback\ntap Carla Smit\ntap Notes\n");

            var anna = output.Substring(output.IndexOf("> tap Anna de Vries", StringComparison.Ordinal));
            Assert.DoesNotContain("Met at the ferry", anna.Substring(0, anna.IndexOf("> tap Carla Smit", StringComparison.Ordinal)));
            Assert.Contains("text=\"Met at the ferry\"", output.Substring(output.LastIndexOf("> tap Notes", StringComparison.Ordinal)));
        }
    }
}
