using CoreGraphics;
using Foundation;
using UIKit;
using Valvonix.Signature.Touch;
using Xunit;

namespace Pelvedor.Tests
{
    public class SignatureTests
    {
        static NSSet Touch(UIView view, double x, double y, double px, double py)
            => new NSSet(new UITouch(view, new CGPoint(x, y), new CGPoint(px, py)));

        [Fact]
        public void A_stroke_raises_NonEmpty_once_until_cleared()
        {
            var signature = new UISignature(new CGRect(0, 0, 300, 200));
            var raised = 0;
            signature.NonEmpty += (s, e) => raised++;

            signature.TouchesBegan(Touch(signature, 10, 10, 10, 10), new UIEvent());
            signature.TouchesMoved(Touch(signature, 60, 40, 10, 10), new UIEvent());
            signature.TouchesMoved(Touch(signature, 120, 80, 60, 40), new UIEvent());
            signature.TouchesEnded(Touch(signature, 130, 90, 120, 80), new UIEvent());
            signature.Draw(signature.Bounds);
            Assert.Equal(1, raised);

            signature.TouchesBegan(Touch(signature, 200, 20, 200, 20), new UIEvent());
            signature.TouchesEnded(Touch(signature, 220, 30, 200, 20), new UIEvent());
            Assert.Equal(1, raised);

            signature.Clear();
            signature.Draw(signature.Bounds);
            signature.TouchesBegan(Touch(signature, 5, 5, 5, 5), new UIEvent());
            Assert.Equal(2, raised);
        }

        [Fact]
        public void Touches_outside_the_view_are_ignored()
        {
            var signature = new UISignature(new CGRect(0, 0, 300, 200));
            var raised = 0;
            signature.NonEmpty += (s, e) => raised++;

            signature.TouchesBegan(Touch(signature, -4, 10, -4, 10), new UIEvent());
            Assert.Equal(0, raised);
        }
    }
}
