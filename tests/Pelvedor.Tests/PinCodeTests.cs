using System.Linq;
using CoreGraphics;
using UIKit;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class PinCodeTests
    {
        static void Enter(PasswordView view, string pin)
        {
            foreach (var key in pin)
                Tap(view, key.ToString());
        }

        static void Tap(PasswordView view, string title)
        {
            All(view).OfType<UIButton>().First(b => b.Title(UIControlState.Normal) == title).SendActionForControlEvents(UIControlEvent.TouchUpInside);
            UIApplication.RunUntilDone();
        }

        static string Message(PasswordView view) => All(view).OfType<DWLabel>().Single().Text;

        [Fact]
        public void A_wrong_pin_says_so_and_the_last_try_locks_the_view()
        {
            Start();
            var view = new PasswordView("1234", 1, new CGRect(0, 0, 320, 568));
            bool locked = false;
            view.OnPasswordEnteredInvalid += () => locked = true;

            Enter(view, "1111");
            Assert.Equal(view.PasswordInvalid, Message(view));
            Assert.True(view.UserInteractionEnabled);

            Enter(view, "2222");
            Assert.True(locked);
            Assert.False(view.UserInteractionEnabled);
        }

        [Fact]
        public void A_new_pin_is_set_only_when_the_repeat_matches()
        {
            Start();
            var view = new PasswordView("", 3, new CGRect(0, 0, 320, 568));
            string set = null;
            view.OnNewPasswordSet += pin => set = pin;

            Enter(view, "1234");
            Assert.Equal(view.PasswordRepeat, Message(view));
            Enter(view, "4321");
            Assert.Equal(view.PasswordRepeatFail, Message(view));
            Assert.Null(set);

            Enter(view, "1234");
            Enter(view, "1234");
            Assert.Equal("1234", set);
        }

        [Fact]
        public void The_letter_keys_keep_the_key_back_to_the_digits()
        {
            Start();
            var view = new PasswordView("1234", 3, new CGRect(0, 0, 320, 568));

            Tap(view, "ABC");
            Assert.Contains(All(view).OfType<UIButton>(), b => b.Title(UIControlState.Normal) == "a");
            Tap(view, "123");
            Assert.Contains(All(view).OfType<UIButton>(), b => b.Title(UIControlState.Normal) == "ABC");
        }
    }
}
