/*
 * UIKit view that captures a finger-drawn signature. Touch callbacks become TouchEvent objects,
 * which a SignatureBase handles together with this view's Path2, and Path2 collects the drawn
 * lines. Draw strokes that path with the current width and colour, and substitutes a tiny centre
 * dot when nothing has been recorded. The SignatureBase keeps the strokes for Base64 saving and
 * loading, and its NonEmpty event is re-raised from this view. Each constructor creates the
 * SignatureBase before InitPaint, because InitPaint sets the width through a property that writes
 * into it.
 */
using System;

using CoreFoundation;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Valvonix.Signature.Touch
{
    [Register("SignatureView")]
    public partial class UISignature : UIView
    {
        /// <summary>
        /// This path is handed to SignatureBase on every touch. Clear, Draw and LoadAsBase64
        /// replace it.
        /// </summary>
        private Path2 path;
        private readonly SignatureBase signature;
        private UIColor strokeColor = UIColor.Black;
        private nfloat strokeWidth;

        /// <summary>
        /// The whole path is stroked with one colour at draw time, so a change recolours every
        /// existing stroke.
        /// </summary>
        public UIColor StrokeColor
        {
            set
            {
                strokeColor = value;
                StrokeColorChanged();
            }
        }

        public string StrokeColorString
        {
            set
            {
                // Any other name, including null, falls back to black.
                switch (value)
                {
                    case "color_bluegreen":
                        StrokeColor = UIColor.FromRGB(47, 118, 158);
                        break;
                    case "color_blue":
                        StrokeColor = UIColor.FromRGB(102, 166, 195);
                        break;
                    case "color_brown":
                        StrokeColor = UIColor.FromRGB(85, 81, 76);
                        break;
                    default:
                        StrokeColor = UIColor.Black;
                        break;
                }
            }
        }

        /// <summary>
        /// A local copy is kept for stroking in Draw, and the value goes to SignatureBase for gap
        /// spacing and dot size. No redraw is requested.
        /// </summary>
        public nfloat StrokeWidth { set { strokeWidth = value; signature.StrokeWidth = value; } }

        public nfloat TouchTolerance { set { signature.TouchTolerance = value; } }

        public UISignature()
        {
            this.signature = new SignatureBase(3);
            this.InitPaint();
        }

        public UISignature(NSCoder coder) : base(coder)
        {
            this.signature = new SignatureBase(3);
            this.InitPaint();
        }

        public UISignature(CGRect frame) : base(frame)
        {
            this.signature = new SignatureBase(3);
            this.InitPaint();
        }

        public void Clear()
        {
            // Draw builds a new path on the next display pass, which SetNeedsDisplay schedules.
            this.path = null;
            this.signature.Clear();
            SetNeedsDisplay();
        }

        /// <summary>
        /// While nothing has been drawn (the bounds are then inverted) or path has been cleared,
        /// path is replaced with a new path holding only a radius-1 dot at the centre.
        /// </summary>
        public override void Draw(CGRect rect)
        {
            nfloat left, top, right, bottom;
            this.signature.ComputeBounds(out left, out top, out right, out bottom);
            var minSize = this.strokeWidth * 3;
            if (path == null || right < left)
            {
                path = new Path2(this);
                path.AddCircle(Bounds.GetMidX(), Bounds.GetMidY(), 1);
            }
            // The path already carries the Bounds offset from Path2, so no extra translation or
            // background is applied here.
            Draw(this.path, this.Bounds, 0, 0);
        }

        /// <summary>
        /// The graphics state is saved and restored around the drawing, so the translation, width
        /// and colour do not carry over into later drawing in the same context. The background is
        /// drawn before the translation, so it fills the bounds unshifted.
        /// </summary>
        private void Draw(Path2 path2, CGRect bounds, nfloat xOffset, nfloat yOffset, UIImage background = null)
        {
            using (var current = UIGraphics.GetCurrentContext())
            {
                current.SaveState();
                {
                    if (background != null)
                        background.Draw(bounds);
                    current.TranslateCTM(xOffset, yOffset);
                    current.SetLineWidth(this.strokeWidth);
                    current.SetStrokeColor(strokeColor.CGColor);
                    current.AddPath(path2);
                    current.DrawPath(CGPathDrawingMode.Stroke);
                }
                current.RestoreState();
            }
        }

        private void StrokeColorChanged()
        {
            SetNeedsDisplay();
        }

        private void FireNonEmpty()
        {
            var nonEmpty = NonEmpty;
            if (nonEmpty != null)
                nonEmpty(this, EventArgs.Empty);
        }

        /// <summary>
        /// The width is set through the property so both the view and SignatureBase get 3. The
        /// handler forwards NonEmpty from SignatureBase.
        /// </summary>
        private void InitPaint()
        {
            path = new Path2(this);
            StrokeWidth = 3;
            signature.NonEmpty += new EventHandler<EventArgs>(this.OnSignatureNonEmpty);
        }

        /// <summary>
        /// The loaded strokes are replayed into a new path that becomes the path field, so Draw
        /// shows them.
        /// </summary>
        public void LoadAsBase64(string data)
        {
            // If parsing throws, nothing below runs, and the old path and strokes remain.
            signature.LoadAsBase64(data);
            var path2 = new Path2(this);
            signature.Replay(path2);
            this.path = path2;
            path2.RefreshView();
        }

        /// <summary>
        /// The finished strokes, in the form LoadAsBase64 takes back.
        /// </summary>
        public string SaveAsBase64(bool reduceSpace = true)
        {
            return signature.SaveAsBase64(reduceSpace);
        }

        void OnTouchEvent(ITouchEvent te)
        {
            // Touch strokes go to the path field, so they stay on screen until Clear replaces it.
            signature.OnTouch(te, path);
        }

        public override void TouchesBegan(NSSet touches, UIEvent evt)
        {
            var te = new TouchEvent(TouchAction.Down, touches, this);
            OnTouchEvent(te);
        }

        public override void TouchesEnded(NSSet touches, UIEvent evt)
        {
            OnTouchEvent(new TouchEvent(TouchAction.Up, touches, this));
        }

        public override void TouchesMoved(NSSet touches, UIEvent evt)
        {
            OnTouchEvent(new TouchEvent(TouchAction.Move, touches, this));
        }

        /// <summary>
        /// Raised with this view as sender, once after the first touch and again only after Clear.
        /// </summary>
        public event EventHandler<EventArgs> NonEmpty;

        private void OnSignatureNonEmpty(object s, EventArgs e)
        {
            FireNonEmpty();
        }
    }
}
