using System;
using System.Linq;
using System.Text;
using CoreGraphics;
using Foundation;
using Pelvedor.Controls;
using UIKit;
using Valvonix.Signature;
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

        static string[] Strokes(string base64) => Encoding.UTF8.GetString(Convert.FromBase64String(base64)).Split('\n');

        [Fact]
        public void A_user_draws_on_the_signature_page_and_submits_the_stroke()
        {
            var output = ProgramHost.Start(input: "tap Signature\ndraw 40,300 60,310 80,320 100,330\ntap Submit\n");

            var submitted = output.Split(new[] { "\n> " }, StringSplitOptions.None).Last();
            Assert.StartsWith("tap Submit", submitted);
            // The signature sits at (24, 37) in the window; the submitted value is its one stroke, in its own points.
            var value = submitted.Split('\n').Last(l => l.Contains("DWLabel")).Split('"')[1];
            var stroke = Assert.Single(Strokes(value)).Split(' ');
            Assert.Equal("16,263", stroke.First());
            Assert.Contains("56,283", stroke);
            Assert.Equal("76,293", stroke.Last());
        }

        [Fact]
        public void A_stroke_keeps_its_points_not_only_its_end()
        {
            var signature = new UISignature(new CGRect(0, 0, 300, 200));

            signature.TouchesBegan(Touch(signature, 10, 10, 10, 10), new UIEvent());
            signature.TouchesMoved(Touch(signature, 60, 40, 10, 10), new UIEvent());
            signature.TouchesMoved(Touch(signature, 120, 80, 60, 40), new UIEvent());
            signature.TouchesEnded(Touch(signature, 130, 90, 120, 80), new UIEvent());

            var stroke = Assert.Single(Strokes(signature.SaveAsBase64())).Split(' ');
            Assert.Equal("10,10", stroke.First());
            Assert.Contains("120,80", stroke);
            Assert.Equal("130,90", stroke.Last());
        }

        [Fact]
        public void A_stroke_is_drawn_as_lines_from_its_first_point()
        {
            var view = new UIView(new CGRect(0, 0, 300, 200));
            var recorder = new SignatureBase(3);
            var path = new Path2(view);

            recorder.OnTouch(new TouchEvent(TouchAction.Down, Touch(view, 10, 10, 10, 10), view), path);
            recorder.OnTouch(new TouchEvent(TouchAction.Move, Touch(view, 60, 40, 10, 10), view), path);
            recorder.OnTouch(new TouchEvent(TouchAction.Move, Touch(view, 120, 80, 60, 40), view), path);
            recorder.OnTouch(new TouchEvent(TouchAction.Up, Touch(view, 130, 90, 120, 80), view), path);

            Assert.Equal(CGPathElementType.MoveToPoint, path.Elements.First().Type);
            Assert.All(path.Elements.Skip(1), e => Assert.Equal(CGPathElementType.AddLineToPoint, e.Type));
            Assert.Equal(new CGPoint(130, 90), path.Elements.Last().Point1);
        }

        [Fact]
        public void Two_saved_strokes_load_back()
        {
            var saved = Convert.ToBase64String(Encoding.UTF8.GetBytes("10,10 20,25\r\n30,30 40,45 50,60\n"));
            var recorder = new SignatureBase(3);

            recorder.LoadAsBase64(saved);

            Assert.Equal(new[] { "10,10 20,25", "30,30 40,45 50,60" }, Strokes(recorder.SaveAsBase64(true)));
            nfloat left, top, right, bottom;
            recorder.ComputeBounds(out left, out top, out right, out bottom);
            Assert.Equal(new nfloat[] { 10, 10, 50, 60 }, new[] { left, top, right, bottom });
        }

        [Fact]
        public void A_signature_made_without_a_binding_takes_a_stroke()
        {
            // The layout makes its Signature node with new DWSignature(), without a binding.
            var signature = new DWSignature { Frame = new CGRect(0, 0, 285, 200) };

            signature.TouchesBegan(Touch(signature, 10, 10, 10, 10), new UIEvent());
            signature.TouchesEnded(Touch(signature, 40, 20, 10, 10), new UIEvent());

            var stroke = Strokes(signature.SaveAsBase64()).Single();
            Assert.StartsWith("10,10 ", stroke);
            Assert.EndsWith(" 40,20", stroke);
        }
    }
}
