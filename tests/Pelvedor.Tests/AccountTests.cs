using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class AccountTests
    {
        static IEnumerable<UIView> All(UIView view) => new[] { view }.Concat(view.Subviews.SelectMany(All));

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
    }
}
