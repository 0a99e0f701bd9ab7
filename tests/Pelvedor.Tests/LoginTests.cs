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
        public void The_login_page_takes_user_and_password_and_a_sign_in_without_a_backend_fails()
        {
            ProgramHost.Start();

            UIManager.NavigateTo("Login");
            UIApplication.RunUntilDone();

            var login = Assert.IsType<UserLoginController>(Root.TopViewController);
            var user = Find<DWTextField>(login.View, "txtUsername");
            var password = Find<DWTextField>(login.View, "txtPassword");
            Assert.True(password.SecureTextEntry);

            // The password is kept in lower case as it is typed.
            user.Text = "ann@example.com";
            password.Text = "Secret";
            password.SendActionForControlEvents(UIControlEvent.EditingChanged);
            Assert.Equal("secret", password.Text);

            Find<DWButton>(login.View, "btnLogin").SendActionForControlEvents(UIControlEvent.TouchUpInside);
            UIApplication.RunUntilDone();

            Assert.Contains("Log in failed", UIApplication.DescribeScreen());
            Assert.Same(login, Root.TopViewController);
            Assert.Null(ContextService.Context.GetCurrentUser()?.Token);
        }
    }
}
