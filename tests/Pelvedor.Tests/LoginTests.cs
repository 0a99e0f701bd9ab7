using System;
using System.Linq;
using Pelvedor.Services;
using Pelvedor.Widgets.Login;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class LoginTests
    {
        static T Find<T>(UIView view, string id) where T : UIView
        {
            if (view is T && view.AccessibilityIdentifier == id)
                return (T)view;
            return view.Subviews.Select(v => Find<T>(v, id)).FirstOrDefault(v => v != null);
        }

        [Fact]
        public void A_log_in_is_checked_at_the_backend_and_the_right_password_signs_the_user_in()
        {
            ProgramHost.StartBackend();
            ProgramHost.Start();

            UIManager.NavigateTo("Login");
            UIApplication.RunUntilDone();

            var login = Assert.IsType<UserLoginController>(Root.TopViewController);
            var user = Find<DWTextField>(login.View, "txtUsername");
            var password = Find<DWTextField>(login.View, "txtPassword");
            var button = Find<DWButton>(login.View, "btnLogin");
            Assert.True(password.SecureTextEntry);

            // An empty field and a wrong password are refused alike; the password is kept in lower case as it is typed.
            foreach (var typed in new[] { "", "Demo" })
            {
                user.Text = "demo@example.com";
                password.Text = typed;
                password.SendActionForControlEvents(UIControlEvent.EditingChanged);
                button.SendActionForControlEvents(UIControlEvent.TouchUpInside);
                RunUntil(() => UIApplication.DescribeScreen().Contains("Log in failed"));

                Assert.Contains("Log in failed", UIApplication.DescribeScreen());
                UIApplication.SharedApplication.KeyWindow.Subviews.OfType<UIAlertView>().ToList().ForEach(a => a.DismissWithClickedButtonIndex(0, false));
                Assert.Same(login, Root.TopViewController);
                Assert.Null(ContextService.Context.GetCurrentUser()?.Token);
            }
            Assert.Equal("demo", password.Text);

            password.Text = "demo123";
            button.SendActionForControlEvents(UIControlEvent.TouchUpInside);
            RunUntil(() => Root.TopViewController != login);

            Assert.NotSame(login, Root.TopViewController);
            Assert.Equal("Demo User", ContextService.Context.GetCurrentUser().FullName);
            Assert.NotNull(ContextService.Context.GetCurrentUser().Token);
        }
    }
}
