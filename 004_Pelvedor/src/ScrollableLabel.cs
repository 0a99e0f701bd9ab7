/*
 * A ticker that scrolls a text label and a copy of it sideways with Core Animation. AnimateLabel
 * moves both labels along x by the amount the text overflows plus margins. It can also cross-fade
 * the copy in and the label out over the last third. Update and RedoAnimations start the cycle and
 * a PulseTimer that polls the label's layer. Once its animations have finished, the labels are
 * reset, and after two seconds on a background task the scroll runs again. The text setters,
 * colour setters and CloneLabel keep both labels alike.
 */
using System;
using UIKit;
using Foundation;
using CoreGraphics;
using CoreAnimation;
using System.Threading;
using System.Threading.Tasks;

namespace Pelvedor
{
    class ScrollableLabel : UIScrollView
    {
        /// <summary>
        /// Seconds of scroll per view width of overflow; AnimateLabel uses it for the duration.
        /// </summary>
        private const double SCROLLSPEED = 45d;
        /// <summary>
        /// Gap in points added on each side of the scroll distance.
        /// </summary>
        private static readonly nfloat MARGE = 50f;
        /// <summary>
        /// A _marge equal to this selects the left-based layout in AnimateLabel and the fit check
        /// in Update.
        /// </summary>
        private static readonly nint MARGE_LEFT = 0;

        private UILabel labelClone, label;
        private bool hasScrollAnimation, hasFadeAnimation;
        private nfloat _marge;
        private bool _centerIfLabelFits;
        private PulseTimer tmr;

#region properties
        /// <summary>
        /// Stores the label and copies its look, frame and alignment onto labelClone.
        /// </summary>
        public UILabel Label { set { this.label = value; this.CloneLabel(this.label, this.labelClone); } }
        public bool HasFadeAnimation { set { this.hasFadeAnimation = value; } }
        public bool HasScrollAnimation { set { this.hasScrollAnimation = value; } }
#endregion
        /// <summary>
        /// Copies look and geometry but not text; the Text setter sets both. Lines is forced to 1
        /// so that SizeToFit measures a single line.
        /// </summary>
        public void CloneLabel(UILabel source, UILabel destination)
        {
            destination.Hidden = source.Hidden;

            destination.Font = source.Font;
            destination.BackgroundColor = source.BackgroundColor;
            destination.TextColor = source.TextColor;

            destination.TextAlignment = source.TextAlignment;
            destination.Frame = new CGRect(source.Frame.X, source.Frame.Y, source.Frame.Width, source.Frame.Height);
            destination.Center = source.Center;

            destination.ShadowColor = source.ShadowColor;
            destination.ShadowOffset = source.ShadowOffset;
            destination.AutoresizingMask = source.AutoresizingMask;

            destination.TextColor = source.TextColor;
            destination.AdjustsFontSizeToFitWidth = source.AdjustsFontSizeToFitWidth;
            destination.Lines = 1;
        }

        /// <summary>
        /// Both labels always carry the same text, so the copy shows the same words as it scrolls
        /// in.
        /// </summary>
        public string Text { set { this.label.Text = this.labelClone.Text = value; } }
        public nfloat MargeLeft { set { this._marge = value; } }
        public bool CenterIfLabelFits { set { this._centerIfLabelFits = value; } }

        /// <summary>
        /// Restarts the ticker for the current text. It stops running animations and sizes both
        /// labels to their text. It ends early when the text fits and should be centred, when the
        /// text fits with zero margin, or when scrolling is off. For example, a label 200 wide at x
        /// 20 in a view 300 wide fits, since 220 ≤ 300.
        /// </summary>
        public void Update()
        {
            this.label.Layer.RemoveAllAnimations();
            this.labelClone.Layer.RemoveAllAnimations();
            this.Layer.RemoveAllAnimations();

            this.label.SizeToFit();
            this.labelClone.SizeToFit();

            //bepaal of deze past
            if (this.label.Bounds.Size.Width < this.Bounds.Size.Width && this._centerIfLabelFits)
            {
                this.label.TextAlignment = UITextAlignment.Center;
                return;
            }
            //if we dont have to scroll. & we want a fixed marge
            if (this.label.Frame.Width + this.Frame.X <= this.Frame.Width && this._marge == ScrollableLabel.MARGE_LEFT) return;
            if (!this.hasScrollAnimation) return;

            //Animate object so it moves and has a title-ticker-effect
            this.labelClone.Alpha = 0;
            this.labelClone.Hidden = true;

            this.ResetAnimation();
            this.AnimateLabel();
            // Only one polling timer is kept; the old one is stopped before it is replaced.
            if (this.tmr != null) tmr.Stop();
            // Polls every 100 milliseconds, then every 1/30 second, until the label's layer has
            // no animations, then waits 2 seconds and restarts the scroll.
            this.tmr = new PulseTimer(TimeSpan.FromSeconds(0.1));

            this.tmr.Elapsed += (o, a) =>
            {
                bool resume = true;
                // InvokeOnMainThread waits for the block to finish, so resume is already false
                // when a restart was scheduled and the interval is left alone.
                InvokeOnMainThread(() =>
                {
                    //niet in thread vanwege mogelijke exception?
                    if (this.label.Layer.AnimationKeys == null) //als animation stopt
                    {
                        this.label.Hidden = false;
                        if (this.hasFadeAnimation) this.labelClone.Hidden = true;

                        this.label.SizeToFit();
                        this.StopAnimation();

                        var elem = a;
                        if (elem.Elapsed != null)
                        {
                            tmr.Stop();

                            // The two-second pause runs on a Task so the main thread is not
                            // blocked; the reset and the timer start go back to the main thread.
                            Task.Factory.StartNew(() =>
                            {
                                //Wacht 2 seconden
                                Thread.Sleep(2000);

                                InvokeOnMainThread(() => this.ResetAnimation());
                                this.AnimateLabel();

                                //start timertje en bekijk wanneer het is afgelopen en herstart weer
                                if (this.tmr != null) this.tmr.Stop();
                                InvokeOnMainThread(() => this.tmr.Start());
                            });


                            resume = false;
                        }
                    }
                });
                // While the animation is still running, polling continues at the faster interval.
                if (resume && this.tmr != null)
                {
                    this.tmr.SetInterval(TimeSpan.FromSeconds(1f / 30f));
                }
            };
            this.tmr.Start();
        }

        /// <summary>
        /// Does nothing unless the label's layer still has animations. Otherwise it clears them,
        /// resets both labels and restarts the same poll-and-repeat cycle as Update, logging any
        /// exception.
        /// </summary>
        public void RedoAnimations()
        {
            if (this.label.Layer.AnimationKeys != null)
            {
                this.label.Layer.RemoveAllAnimations();
                this.labelClone.Layer.RemoveAllAnimations();

                this.label.Layer.Position = new CGPoint(0, 0);
                this.labelClone.Layer.Position = new CGPoint(0, 0);
                if (hasFadeAnimation)
                {
                    this.labelClone.Hidden = true;
                }
                else
                {
                    this.labelClone.Hidden = false;
                }

                try
                {
                    this.label.Hidden = false;

                    this.label.SizeToFit();
                    this.StopAnimation();

                    this.ResetAnimation();
                    this.AnimateLabel();
                    if (this.tmr != null) tmr.Stop();
                    this.tmr = new PulseTimer(TimeSpan.FromSeconds(0.1));

                    this.tmr.Elapsed += (o, a) =>
                    {
                        bool resume = true;
                        InvokeOnMainThread(() =>
                        {
                            //niet in thread vanwege mogelijke exception?
                            if (this.label.Layer.AnimationKeys == null) //als animation stopt
                            {
                                this.label.Hidden = false;
                                if (this.hasFadeAnimation) this.labelClone.Hidden = true;

                                this.label.SizeToFit();
                                this.StopAnimation();

                                var elem = a;
                                if (elem.Elapsed != null)
                                {
                                    tmr.Stop();

                                    Task.Factory.StartNew(() =>
                                    {
                                        //Wacht 2 seconden
                                        Thread.Sleep(2000);

                                        InvokeOnMainThread(() => this.ResetAnimation());
                                        this.AnimateLabel();

                                        //start timertje en bekijk wanneer het is afgelopen en herstart weer
                                        if (this.tmr != null) this.tmr.Stop();
                                        InvokeOnMainThread(() => this.tmr.Start());
                                    });


                                    resume = false;
                                }
                            }
                        });
                        if (resume && this.tmr != null)
                        {
                            this.tmr.SetInterval(TimeSpan.FromSeconds(1f / 30f));
                        }
                    };
                    this.tmr.Start();
                }
                catch (Exception ex) { Log.Error("Error with label", ex); }
            }
        }

        #region constructors
        /// <summary>
        /// Makes the label and its copy with the given label's frame; neither is styled until Label
        /// is set.
        /// </summary>
        public ScrollableLabel(UILabel trackInfoLabel, UITextAlignment textAlignment = UITextAlignment.Center)
        {
            label = new UILabel(trackInfoLabel.Frame);
            labelClone = new UILabel(trackInfoLabel.Frame);
        }
        #endregion


        #region methods

        private void StopAnimation()
        {
            this.label.Layer.RemoveAllAnimations();
            this.labelClone.Layer.RemoveAllAnimations();
        }

        /// <summary>
        /// Puts both layers at the origin. The copy starts hidden when the fade is on and visible
        /// without it.
        /// </summary>
        private void ResetAnimation()
        {
            this.label.Layer.Position = new CGPoint(0, 0);
            this.labelClone.Layer.Position = new CGPoint(0, 0);
            if (hasFadeAnimation)
            {
                this.labelClone.Hidden = true;
            }
            else
            {
                this.labelClone.Hidden = false;
            }
        }

        private void AnimateLabel()
        {
            InvokeOnMainThread(() =>
                {
                    this.label.ContentMode = UIViewContentMode.ScaleToFill; //zorgt ervoor dat het de volledige grootte gebruikt

                    this.label.TextAlignment = UITextAlignment.Left;  //als center, dan blijft het vast

                    // The distance each label travels is the text width plus 50, minus the view
                    // width, plus 50. A 400-point label in a 300-point view moves 400 + 50 − 300 +
                    // 50 = 200 points.
                    nfloat labelDistXPerAnimation = this.label.Bounds.Size.Width + ScrollableLabel.MARGE - this.Bounds.Size.Width + ScrollableLabel.MARGE;

                    // With a non-zero margin the main label starts hidden.
                    if (this._marge == ScrollableLabel.MARGE_LEFT)
                    {
                        this.label.Hidden = false;
                    }
                    else
                    {
                        this.label.Hidden = true;
                    }
                    var percentage = this.label.Frame.Width / this.Frame.Width;

                    // The duration grows with the overflow ratio and is at least 2 seconds. A
                    // 400-point label in a 300-point view gives (1.333 − 1) × 45 = 15 seconds; a
                    // 310-point label gives 1.5 seconds, raised to 2.
                    double time = Math.Abs((float)((percentage - 1) * ScrollableLabel.SCROLLSPEED));
                    time = time < 2 ? 2 : time;

                    CABasicAnimation animation = CABasicAnimation.FromKeyPath("position.x");
                    // The label scrolls to the copy's centre minus the distance, and the copy to
                    // the label's centre plus it. Neither animation is added when scrolling is
                    // off.
                    animation.To = NSNumber.FromNFloat(this.labelClone.Center.X - labelDistXPerAnimation);
                    animation.AutoReverses = false;
                    animation.TimingFunction = CoreAnimation.CAMediaTimingFunction.FromName(CAMediaTimingFunction.Linear);
                    animation.Duration = time;
                    if (this.hasScrollAnimation)
                        this.label.Layer.AddAnimation(animation, null);

                    CABasicAnimation animationClone = CABasicAnimation.FromKeyPath("position.x");
                    animationClone.To = NSNumber.FromNFloat(this.label.Center.X + labelDistXPerAnimation);
                    animationClone.TimingFunction = CoreAnimation.CAMediaTimingFunction.FromName(CAMediaTimingFunction.Linear);
                    animationClone.AutoReverses = false;
                    animationClone.Duration = time;
                    if (this.hasScrollAnimation)
                    {
                        this.labelClone.Layer.AddAnimation(animationClone, null);
                    }

                    // animate fade effect
                    if (this.hasFadeAnimation)
                    {
                        this.labelClone.Alpha = 0;
                        this.labelClone.Hidden = false;

                        CABasicAnimation animationClone2 = CABasicAnimation.FromKeyPath("opacity");
                        animationClone2.To = NSNumber.FromNFloat(1);
                        animationClone2.AutoReverses = false;
                        // The fade covers the last third of the scroll, counted from now; without
                        // scrolling it starts at once.
                        if (this.hasScrollAnimation) animationClone2.BeginTime = CAAnimation.CurrentMediaTime() + time - (time / 3);
                        // With a 15-second scroll, each fade lasts 5 seconds and starts 10 seconds
                        // from now.
                        animationClone2.Duration = time / 3;
                        this.labelClone.Layer.AddAnimation(animationClone2, null);

                        CABasicAnimation animation_2 = CABasicAnimation.FromKeyPath("opacity");
                        animation_2.To = NSNumber.FromNFloat(0);
                        animation_2.AutoReverses = false;
                        if (this.hasScrollAnimation) animation_2.BeginTime = CAAnimation.CurrentMediaTime() + time - time / 3;
                        animation_2.Duration = time / 3;
                        this.label.Layer.AddAnimation(animation_2, null);
                    }

                    // Indien oude waarde in labelPlayingClone en in labelPlayingClone nieuwe waarde gezet word, pas deze dan aan.
                    // Pas de frames van de arrays aan die bepalen waar de labels vanaf en naartoe moeten bewegen.
                    if (this._marge == ScrollableLabel.MARGE_LEFT)
                    {
                        this.labelClone.Hidden = false;
                        // Text wider than the view puts the label's layer position at x 0 and the
                        // copy's at its width plus 50. Text that fits is centred: in a 300-point
                        // view a 200-point label gets position 50 and the copy 50 + 200 + 50 =
                        // 300.
                        if (this.labelClone.Frame.Size.Width > this.Bounds.Size.Width || this.label.Frame.Size.Width > this.Bounds.Size.Width)
                        {
                            this.label.Layer.Position = new CGPoint(0f, 0);
                            this.labelClone.Layer.Position = new CGPoint(labelClone.Frame.Width + 50, 0);
                        }
                        else
                        {
                            this.label.Layer.Position = new CGPoint(this.Bounds.Size.Width / 2 - this.label.Frame.Width / 2, 0);
                            this.labelClone.Layer.Position = new CGPoint(this.Bounds.Size.Width / 2 - this.label.Frame.Width / 2 + this.labelClone.Frame.Width + 50, 0);
                        }
                    }
                    else
                    {
                        // With a margin, the label starts at the margin and the copy one label
                        // width plus 50 to its left.
                        this.label.Layer.Position = new CGPoint(this._marge, 0);
                        this.labelClone.Layer.Position = new CGPoint(this._marge - this.label.Bounds.Size.Width - ScrollableLabel.MARGE, 0);
                    }
                });
        }

        #endregion

        /// <summary>
        /// A ticker of its own label, centered.
        /// </summary>
        public ScrollableLabel() : this(new UILabel())
        {
        }

        /// <summary>
        /// Sets the colour on both labels so they stay alike.
        /// </summary>
        public UIColor textColor { set { this.label.TextColor = this.labelClone.TextColor = value; } }

        /// <summary>
        /// Lays the ticker out again after its widget changed it.
        /// </summary>
        public void UpdateFromWidget()
        {
            this.Update();
        }

        #region dispose methods

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion
    }
}
