using System;
using Xunit;
using static Pelvedor.Tests.ProgramHost;

namespace Pelvedor.Tests
{
    public class CheckoutTests
    {
        static string[] Run(string input)
        {
            Pelvedor.Widgets.CHOController.ClearCurrentCart();
            return Start(input: "tap Shop\ntap Coffee beans\ntap plus.png\nback\n" + input).Split(new[] { "\n> " }, StringSplitOptions.None);
        }

        [Fact]
        public void The_cart_lists_its_lines_with_prices_and_the_total_with_tax()
        {
            var screens = Run("tap Mug\ntap plus.png\nback\ntap Shopping cart\n");

            Assert.Contains("text=\"Coffee beans\"", screens[8]);
            Assert.Contains("text=\"7.50\"", screens[8]);
            Assert.Contains("text=\"4.25\"", screens[8]);
            // (2 x 7.50 + 2 x 4.25) x 1.21
            Assert.Contains("title=\"Pay (€ 28,44)\"", screens[8]);
        }

        [Fact]
        public void A_lines_stepper_changes_its_amount_and_the_total_follows()
        {
            var screens = Run("tap Shopping cart\ntap Coffee beans\ntap plus.png\nback\n");

            Assert.Contains("title=\"Pay (€ 18,15)\"", screens[5]);
            Assert.Contains("text=\"3\"", screens[7]);
            Assert.Contains("title=\"Pay (€ 27,22)\"", screens[8]);
        }

        [Fact]
        public void Remove_drops_the_line()
        {
            var screens = Run("tap Shopping cart\ntap Coffee beans\ntap Remove\nback\n");

            Assert.Contains("text=\"Coffee beans\"", screens[5]);
            Assert.DoesNotContain("text=\"Coffee beans\"", screens[8]);
            Assert.Contains("title=\"Pay\"", screens[8]);
        }

        [Fact]
        public void Pay_goes_to_the_provider_whose_unpaid_answer_leaves_the_order_unpaid()
        {
            var screens = Run("tap Shopping cart\ntap Pay (€ 18,15)\ntap OK\n");

            Assert.Contains("UIAlertView", screens[6]);
            Assert.Contains("your order is not paid", screens[6]);
            Assert.Contains("text=\"Coffee beans\"", screens[7]);
        }

        [Fact]
        public void Pay_with_an_empty_cart_does_nothing()
        {
            Pelvedor.Widgets.CHOController.ClearCurrentCart();
            var screens = Start(input: "tap Shop\ntap Shopping cart\ntap Pay\n").Split(new[] { "\n> " }, StringSplitOptions.None);

            Assert.Contains("title=\"Pay\"", screens[3]);
            Assert.DoesNotContain("UIAlertView", screens[3]);
        }
    }
}
