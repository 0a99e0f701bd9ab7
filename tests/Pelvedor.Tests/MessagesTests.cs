using System;
using System.Linq;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Pelvedor.Widgets;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class MessagesTests
    {
        [Fact]
        public void A_guest_opening_messages_sees_the_notice_to_log_in()
        {
            var screens = Start(input: "tap Messages\n");

            var messages = screens.Substring(screens.LastIndexOf("> tap Messages", StringComparison.Ordinal));
            Assert.Contains("Log in to see your messages.", messages);
            Assert.IsType<MSGController>(Root.TopViewController);
            Assert.IsType<UIImageView>(Root.TopViewController.NavigationItem.RightBarButtonItem.CustomView);
        }

        [Fact]
        public void A_signed_in_user_gets_only_his_own_messages_from_the_backend()
        {
            StartBackend();
            Start();
            Assert.Equal(Environment.LoginResult.Success, IoC.ServiceLocator.Get<IApplicationUserAccountService>().Login("demo@example.com", "demo123"));

            Tap(Find(Root.TopViewController.View, "Messages"));
            var list = Assert.IsType<MSGController>(Root.TopViewController);
            RunUntil(() => list.TableView.NumberOfRowsInSection(0) == 2);

            Assert.Equal(2, list.TableView.NumberOfRowsInSection(0));
            Assert.Equal(new[] { "Welcome to the sample app", "Your order has been sent" }, list.DataSource.Select(m => m.Name).OrderBy(n => n));
            var screen = UIApplication.DescribeScreen();
            Assert.Contains("DWLabel (2, 2, 355, 21) text=\"Welcome to the sample app\"", screen);
            Assert.Contains("text=\"Your order has been sent\"", screen);
            Assert.Contains("text=\"" + new DateTime(2026, 3, 2, 9, 15, 0, DateTimeKind.Utc).ToLocalTime().ToString("g") + "\"", screen);
            Assert.DoesNotContain("Your account is blocked", screen);
            Assert.DoesNotContain("Log in to see your messages.", screen);
            Assert.NotNull(list.NavigationItem.RightBarButtonItem);
        }
    }
}
