/*
 * A horizontal stepper made of a decrease button, a centred label and an increase button, showing
 * an integer Value through amountFormat. Pressing either button starts a PulseTimer whose ticks
 * run TimerGo. TimerGo raises acceleration, then velocity, steps Value up or down by at least 1
 * and shortens the timer interval as velocity grows. Releasing inside the button disposes the
 * timer and resets the speed. A change to Value updates the label, calls Notify("Value") and then
 * OnValueChanged, but only when the integer differs from the last one seen.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace Pelvedor
{
    class DWSpinner : DWLinearLayout
    {
        UIButton    decrease;
        UIButton    increase;
        /// <summary>
        /// A composite format with the integer as {0}. The default shows the bare number, and a
        /// format like "Qty: {0}" shows "Qty: 3" for 3.
        /// </summary>
        string      amountFormat = "{0}";
        DWLabel     label;
        /// <summary>
        /// Starts at Int32.MaxValue, so the first Value assignment of any other number counts as a
        /// change and fills the label.
        /// </summary>
        int         lastValue    = Int32.MaxValue;

        public DWSpinner()
            {
                Initialize();
            }

        /// <summary>
        /// The spinner is drawn on a light background or a dark one; with a white border or none.
        /// </summary>
        public bool UseLightBackground { get; set; }

        public bool UseWhiteBorder
            {
                get { return Layer.BorderWidth > 0; }
                // Reads back true whenever the layer has any border width; setting false zeroes
                // the width but still sets the colour to white.
                set { Layer.BorderWidth = value ? 1 : 0; Layer.BorderColor = UIColor.White.CGColor; }
            }

        /// <summary>
        /// Raised when the spinner's bounds change.
        /// </summary>
        public event EventHandler BoundsChanged;

        public override CGRect Bounds
            {
                get { return base.Bounds; }
                // Raised after every assignment, even when the new bounds equal the old ones.
                set { base.Bounds = value; BoundsChanged?.Invoke(this, EventArgs.Empty); }
            }

        /// <summary>
        /// Takes its place in the layout the control was built in: under its views, as wide as it.
        /// </summary>
        public void AdoptLayoutSettings(UIView control)
            {
                // Finds the lowest bottom edge among the control's subviews before adding itself,
                // so its own frame does not count. With no subviews it starts at 0; subviews
                // ending at 40 and 100 put the spinner at y 100.
                var bottom = (nfloat)0;
                foreach (var view in control.Subviews)
                    bottom = (nfloat)Math.Max((float)bottom, (float)view.Frame.Bottom);
                control.AddSubview(this);
                Frame = new CGRect(0, bottom, control.Bounds.Width, 44);
                // Assigning Bounds here goes through the override above, so BoundsChanged is
                // raised.
                Bounds = new CGRect(0, 0, control.Bounds.Width, 44);
            }
        /// <summary>
        /// A spinner starting at the value, its width held by the constraint.
        /// </summary>
        public DWSpinner(int value, NSLayoutConstraint widthConstraint)
        {
            Initialize();
            // Value is set after Initialize so the label already exists and shows the starting
            // number.
            Value = value;
            if (widthConstraint != null)
                AddConstraint(widthConstraint);
        }

        /// <summary>
        /// Whether its buttons change the value.
        /// </summary>
        public bool Enabled
        {
            // Reports only the increase button's state, and true before the buttons exist.
            get { return increase == null || increase.Enabled; }
            set
            {
                if (increase != null)
                    increase.Enabled = value;
                if (decrease != null)
                    decrease.Enabled = value;
            }
        }

        /// <summary>
        /// The value as the spinner shows it.
        /// </summary>
        public string Text
        {
            // Formats Value with the current amountFormat at each read; a format that throws here
            // throws to the caller.
            get { return String.Format(amountFormat, Value); }
        }

        public DWLabel Label
        {
            get
            {
                return label;
            }
        }

        public string AmountFormat
            {
                set
                {
                    // The format is stored even when formatting it fails; the label then keeps its
                    // old text and the exception is logged.
                    amountFormat=value;

                    if (label != null)
                    {
                        try
                        {
                            label.Text=String.Format(value, (int)rawValue);
                        }
                        catch(Exception e)
                        {
                            Log.Current?.Exception(e);
                        }
                    }
                }
            }

        public int Value
            {
                get { return (int) rawValue; }
                set
                {
                    // The int is kept in the float rawValue, which the timer steps from. Setting
                    // Value directly is not clamped to MinValue or MaxValue.
                    rawValue=value;

                    // Reassigning the same number is silent: no label update, no notification.
                    if (lastValue!=(int) rawValue)
                    {
                        lastValue=(int) rawValue;

                        if (label != null)
                            label.Text=String.Format(amountFormat, (int)rawValue);

                        Notify("Value");
                        onValueChanged?.Invoke();
                    }
                }
            }

        public event Action OnValueChanged
            {
                add
                {
                    onValueChanged+=value;
                }
                remove
                {
                    onValueChanged-=value;
                }
            }

        /// <summary>
        /// Limits that UpdateValue clamps to; with the float extremes as defaults, stepping has no
        /// practical bound until they are set.
        /// </summary>
        public float MinValue = Single.MinValue;
        public float MaxValue = Single.MaxValue;

        /// <summary>
        /// The timer of the current press; TouchUp disposes it.
        /// </summary>
        PulseTimer timer;
        bool stepUp;
        float rawValue;

        /// <summary>
        /// velocity is the step size and also sets the tick interval, and acceleration ramps from 0
        /// to 1 before velocity starts growing. Press and release both reset them to 0, so these
        /// starting 1s matter only before the first press.
        /// </summary>
        float velocity     = 1;
        float acceleration = 1;

        //Called with value

        Action onValueChanged;

        //Called to increase/decrease
        void UpdateValue()
            {
                // The increase button steps upward and the decrease button downward, by at least 1.
                if (stepUp)
                    Value=(int)Math.Min(MaxValue, Math.Ceiling(rawValue+Math.Max(1f, velocity)));
                else
                    Value=(int)Math.Max(MinValue, Math.Floor(rawValue-Math.Max(1f, velocity)));
            }

        void TimerGo()
            {
                // Acceleration grows about 0.0156 per tick, so it takes around 64 ticks to reach
                // 1; from then on velocity grows by 1 a tick.
                if (acceleration<1f)
                    acceleration+=.015618f;
                else
                {
                    // Held at exactly 1, so each later tick adds 1 to velocity and the step grows
                    // 1, 2, 3 … after the ramp.
                    acceleration=1f;
                    velocity+=acceleration;
                }

                UpdateValue();

                // The next interval is 500 - 4.8 × velocity, floored at 5: velocity 10 gives 452,
                // velocity 50 gives 260, and velocity 99 gives 24. Once velocity reaches 100 it is
                // held there and the interval is no longer changed.
                if (velocity<100)
                    timer.ResetWithSpeed((int) Math.Max(5f, 500-velocity*4.8f));
                else
                {
                    velocity=100;
                    Log.Current?.Info("Speed: #{0}", (int) (velocity));
                }
            }

        void TouchDown(object sender, EventArgs e)
            {
                velocity=0f;
                acceleration=0f;
                // The direction comes from which button was pressed, and speed restarts from zero
                // on every press.
                stepUp=sender==increase;

                // The timer gets TimerGo as its tick and 500 as the starting value that
                // ResetWithSpeed later lowers.
                timer=new PulseTimer(TimerGo, 500, v =>
                        {
                            if (v)
                                UpdateValue();
                        }
                    );
            }

        void TouchUp(object sender, EventArgs e)
            {
                // Wired to TouchUpInside only. The null check allows a release with no timer yet.
                timer?.Dispose();

                velocity=0f;
                acceleration=0f;

                Log.Current?.Info("Value: " + (int)rawValue);
            }

        void Initialize()
            {
                SetBackgroundColor(UIColor.Clear);
                Orientation=Orientation.Horizontal;

                decrease = new UIButton();
                increase = new UIButton();
                increase.TranslatesAutoresizingMaskIntoConstraints=false;

                LinearLayoutParams layoutParams = new DWLinearLayout.LinearLayoutParams(44, 44);

                // A layout checksum equal to the new-design value selects 38-point arrow buttons
                // with clear backgrounds; otherwise the buttons are 44 points with plus and minus
                // images.
                if(Layout?.Checksum == "storebarcodesdk")//NEW DESIGN
                {
                    decrease.BackgroundColor = UIColor.Clear;
                    decrease.SetImage(UIImage.FromFile("media/arrowdown.png"), UIControlState.Normal);
                    layoutParams.Width = 38;
                    layoutParams.Height = 38;
                }
                else
                {
                    layoutParams.Width = 44;
                    layoutParams.Height = 44;

                    decrease.SetImage(UIImage.FromFile("media/minus.png"), UIControlState.Normal);
                    increase.SetImage(UIImage.FromFile("media/plus.png"), UIControlState.Normal);
                }

                decrease.TranslatesAutoresizingMaskIntoConstraints = false;
                decrease.ContentMode = UIViewContentMode.ScaleAspectFit;

                FullsizeLayoutParams frameLayoutParams = new FullsizeLayoutParams();
                // Weight 3 is the label's share in the linear layout, between the two fixed-size
                // buttons.
                frameLayoutParams.Weight=3;

                label=new DWLabel {
                    TextAlignment=UITextAlignment.Center,
                    LayoutGravity=DWAlignment.VerticalCenter,
                    LayoutParameters=frameLayoutParams,
                };

                // The order of AddView calls sets the horizontal order: decrease, label, increase.
                AddView(decrease, layoutParams);
                AddView(label);
                AddView(increase, layoutParams);

                if(Layout?.Checksum == "storebarcodesdk")//NEW DESIGN
                {
                    increase.BackgroundColor = UIColor.Clear;
                    increase.SetImage(UIImage.FromFile("media/arrowup.png"), UIControlState.Normal);
                    increase.ContentMode=UIViewContentMode.ScaleAspectFit;
                }

                // Both buttons share the same handlers; TouchDown tells them apart by sender.
                increase.TouchDown+=TouchDown;
                increase.TouchUpInside+=TouchUp;
                decrease.TouchDown+=TouchDown;
                decrease.TouchUpInside+=TouchUp;
                MaxValue= Single.MaxValue;
            }
    }
}
