using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pelvedor.Services;
using Pelvedor.Widgets.Login;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class AccountTests
    {

        static void Tap(string title)
        {
            All(UIApplication.SharedApplication.KeyWindow).OfType<UIButton>().Last(b => b.Title(UIControlState.Normal) == title)
                .SendActionForControlEvents(UIControlEvent.TouchUpInside);
            UIApplication.RunUntilDone();
        }

        static void DismissAlerts() =>
            UIApplication.SharedApplication.KeyWindow.Subviews.OfType<UIAlertView>().ToList().ForEach(a => a.DismissWithClickedButtonIndex(0, false));

        [Fact]
        public void Forgot_password_sends_the_address_to_the_backend_which_answers_for_a_known_user_only()
        {
            var backend = ProgramHost.StartBackend();
            var output = ProgramHost.Start(input: "tap Forgot password\ntap Send my password\n");
            Assert.Contains("Enter a valid email address.", output.Substring(output.LastIndexOf("> tap Send", StringComparison.Ordinal)));
            DismissAlerts();

            var answers = new List<string>();
            foreach (var address in new[] { "demo@example.com", "nobody@example.com" })
            {
                All(Root.TopViewController.View).OfType<UITextField>().Single().Text = address;
                Tap("Send my password");
                Tap("Yes");
                RunUntil(() => UIApplication.DescribeScreen().Contains("email address"));
                answers.Add(UIApplication.DescribeScreen());
                DismissAlerts();
            }

            Assert.Contains("Your password has been sent to your email address.", answers[0]);
            Assert.Contains("No account is known for this email address", answers[1]);
            var posted = File.ReadAllText(Path.Combine(backend.DataFolder, "posted", "ForgotPassword.log"));
            Assert.Contains("email=demo@example.com", posted);
            Assert.DoesNotContain("nobody", posted);
        }

        [Fact]
        public void A_profile_update_is_saved_at_the_backend_and_shown_on_the_profile_after()
        {
            var backend = ProgramHost.StartBackend();
            ProgramHost.Start(input: "tap Log in\ntype name@example.com=demo@example.com\ntype Password=demo123\ntap Login\n");
            RunUntil(() => ContextService.Context.ApplicationUser != null);
            Assert.Equal("+31 20 555 0101", ContextService.Context.ApplicationUser.PhoneNumber);

            UIManager.NavigateTo("Profile");
            UIApplication.RunUntilDone();
            var profile = Assert.IsType<UserProfileController>(Root.TopViewController);
            UIManager.NavigateTo("EditProfile");
            UIApplication.RunUntilDone();
            var fields = All(Root.TopViewController.View).OfType<UITextField>().ToList();
            fields[0].Text = "Demo Renamed";
            fields[1].Text = "renamed@example.com";
            fields[2].Text = "+31 6 1234";
            Tap("Save");
            RunUntil(() => UIApplication.DescribeScreen().Contains("title=\"OK\""));
            DismissAlerts();

            var labels = All(profile.View).OfType<UILabel>().Select(l => l.Text).ToList();
            Assert.Equal(new[] { "Demo Renamed", "renamed@example.com", "+31 6 1234" }, labels);
            var users = File.ReadAllText(Path.Combine(backend.DataFolder, "tables", "Users.xml"));
            Assert.Contains("<Email>renamed@example.com</Email>", users);
            Assert.Contains("<Phone>+31 6 1234</Phone>", users);
        }

        [Fact]
        public void Change_password_is_checked_at_the_backend_and_the_new_one_signs_in()
        {
            var backend = ProgramHost.StartBackend();
            ProgramHost.Start(input: "tap Log in\ntype name@example.com=demo@example.com\ntype Password=demo123\ntap Login\n");
            RunUntil(() => ContextService.Context.ApplicationUser != null);
            UIManager.NavigateTo("ChangePassword");
            UIApplication.RunUntilDone();
            var screen = Assert.IsType<ChangePasswordController>(Root.TopViewController);

            var answers = new List<string>();
            foreach (var current in new[] { "wrong1", "demo123" })
            {
                var fields = All(screen.View).OfType<UITextField>().ToList();
                fields[0].Text = current;
                fields[1].Text = "secret9";
                fields[2].Text = "secret9";
                Tap("Change password");
                Tap(All(UIApplication.SharedApplication.KeyWindow).OfType<UIAlertView>().Single().ButtonTitle(1));
                RunUntil(() => File.ReadAllText(Path.Combine(backend.DataFolder, "tables", "Users.xml")).Contains("secret9")
                    || All(UIApplication.SharedApplication.KeyWindow).OfType<UIAlertView>().Any());
                answers.Add(UIApplication.DescribeScreen());
                DismissAlerts();
            }

            Assert.Contains("Wrong password", answers[0]);
            Assert.DoesNotContain("Wrong password", answers[1]);
            Assert.Equal(Environment.LoginResult.Failed, IoC.ServiceLocator.Get<IApplicationUserAccountService>().Login("demo@example.com", "demo123"));
            Assert.Equal(Environment.LoginResult.Success, IoC.ServiceLocator.Get<IApplicationUserAccountService>().Login("demo@example.com", "secret9"));
        }

        [Fact]
        public void A_profile_update_to_another_users_address_or_without_a_sign_in_is_refused()
        {
            var backend = ProgramHost.StartBackend();
            ProgramHost.Start();
            var accounts = IoC.ServiceLocator.Get<IApplicationUserAccountService>();
            Assert.False(accounts.UpdateUserProfile("Nobody", "nobody@example.com", ""));

            Assert.Equal(Environment.LoginResult.Success, accounts.Login("demo@example.com", "demo123"));
            Assert.False(accounts.UpdateUserProfile("Demo User", "blocked@example.com", ""));
            Assert.Equal("demo@example.com", ContextService.Context.ApplicationUser.EmailAddress);
            var users = File.ReadAllText(Path.Combine(backend.DataFolder, "tables", "Users.xml"));
            Assert.Single(users.Split(new[] { "<Email>blocked@example.com</Email>" }, StringSplitOptions.None).Skip(1));
        }
    }
}
