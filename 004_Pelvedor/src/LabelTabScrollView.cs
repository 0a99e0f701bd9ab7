/*
 * A horizontal strip of titled tab buttons inside a scroll view, with a bar view sized to the
 * selected tab and left and right arrows that appear when the tabs do not fit. LayoutSubviews
 * places the buttons left to right and styles the one at selectedIndex as selected and the rest as
 * not selected, according to the LabelTabStyle chosen at construction. A tap runs ButtonClick on a
 * background task that sends each styling step to the main thread, pausing when animations are
 * enabled. It ends in CallChanged, which raises ValueChanged on the main thread. InsertSegment and
 * RemoveTab edit the button list and keep selectedIndex in step.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;
using CoreAnimation;
using CoreGraphics;

using System.Threading;
using System.Threading.Tasks;

using System.Runtime;
using System.Drawing;

namespace Pelvedor
{
    class LabelTabScrollView : UIView, ICanUnwireEvents, ILayoutTemplateControl
    {
        /// <summary>
        /// Fixed by the constructor. Button uses an image background and optional shadows; Lines
        /// and Rond tint the title and use the bar view.
        /// </summary>
        private LabelTabStyle Theme;
        /// <summary>
        /// Set by the constructor. LayoutSubviews compares it with 11 to choose the larger arrow
        /// frames.
        /// </summary>
        private int Weergave;

        private UIColor ButtonActiveBeginColor;
        private UIColor ButtonActiveEndColor;
        private UIColor ButtonInactiveBeginColor;
        private UIColor ButtonInactiveEndColor;
        private UIColor BackgroundLayerBeginColor;
        private UIColor BackgroundLayerEndColor;

        /// <summary>
        /// In StyleButtonSelected this glow takes priority over AddButtonShadow.
        /// </summary>
        private bool TextGlowButton = false;
        private nfloat ButtonCornerRadius = 4;
        /// <summary>
        /// Height of each button under the Button theme; Lines and Rond derive their height from
        /// the view height.
        /// </summary>
        private nfloat ButtonHeight = 25f;
        private bool AddButtonOverlayImage = false;
        private bool AddButtonShadow = false;

        public UIFont Font
        {
            // Stores the font for later InsertSegment calls and applies it to every existing
            // button title.
            set { font = value; buttons.ForEach((b) => b.TitleLabel.Font = value); }
        }

        /// <summary>
        /// Added to each button's width when LayoutSubviews sets its frame.
        /// </summary>
        public float ButtonPadding = 10;
        /// <summary>
        /// Gap between neighbouring buttons; LayoutSubviews truncates it to int.
        /// </summary>
        public nfloat ButtonMargin = 1;
        public nfloat VerticalPadding = 10f;
        private UIImageView scrollViewBgImageView;
        private UIImage scrollviewBgImage;
        private bool ShowBar;
        /// <summary>
        /// Bar thickness, also used in the height of Lines and Rond buttons.
        /// </summary>
        private float BarHeight = 3.5f;
        private UIColor BarColor;
        private UIFont font;

        private UIImageView LeftArrow;
        private UIImageView RightArrow;

        private UIScrollView scroll;
        private DWImageView barView;

        List<string> labels;
        public List<int> Tags;
        List<UIButton> buttons;
        /// <summary>
        /// The last tapped button, which ButtonClick unstyles on the next tap; RemoveTab moves it
        /// to the button that takes over the selection.
        /// </summary>
        UIButton selectedButton;
        /// <summary>
        /// Index into buttons of the selected tab. ButtonClick sets it from the tapped button's
        /// Tag, so tags have to match list positions.
        /// </summary>
        int selectedIndex;

        /// <summary>
        /// Replaces the list wholesale. The new buttons are not added to the scroll view or wired
        /// to ButtonClick here.
        /// </summary>
        public List<UIButton> Buttons
        {
            set { buttons = value; }
        }

        /// <summary>
        /// Setting this raises ValueChanged through CallChanged but restyles nothing.
        /// LayoutSubviews styles by selectedIndex, so the buttons follow the new index when it next
        /// runs.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                CallChanged();
            }
        }

        public int SegmentCount
        {
            get { return buttons.Count; }
        }

        /// <summary>
        /// A disabled tab cannot be tapped.
        /// </summary>
        public void SetEnabled(bool enabled, uint segment)
        {
            // The segment is cast to int and used as a List index, so a value at or past
            // SegmentCount throws ArgumentOutOfRangeException.
            buttons[(int)segment].Enabled = enabled;
        }

        public AMSize? DeclaredSize { get; set; }

        public event EventHandler ValueChanged;
        public IControlDataBinding Binding { set { binding = value; } }

        public object Value
        {
            set
            {
                bindingKey = (string)value;
            }
        }

        IControlDataBinding binding;
        object bindingKey;
        UIColor tintColor;
        UIColor textColor;

        bool addedNew;
        bool cleanedUp;
        bool enableAnimations;
        private void MakeButtonActive(UIButton button)
        {
            CALayer backgroundLayer = button.Layer.Sublayers[0];
            CAGradientLayer gradient = new CAGradientLayer();
            gradient.Frame = button.Bounds;
            if (ButtonActiveBeginColor != null && ButtonActiveEndColor != null)
            {
                gradient.Colors = new CGColor[] { ButtonActiveBeginColor.CGColor, ButtonActiveEndColor.CGColor };
            }
            else 
            {
                gradient.Colors = new CGColor[] { tintColor.ColorWithAlpha(0.6f).CGColor, tintColor.ColorWithAlpha(0.8f).CGColor, tintColor.ColorWithAlpha(1f).CGColor };
            }
            backgroundLayer.Sublayers[0].RemoveFromSuperLayer();
            if (Theme == LabelTabStyle.Rond)
            {
                gradient.CornerRadius = ButtonCornerRadius;

                CATransition transition = CATransition.CreateAnimation();
                transition.Duration = 0.3;
                backgroundLayer.AddAnimation(transition, CATransition.TransitionFade);
                backgroundLayer.InsertSublayer(gradient, 0);
            }
            else if (Theme == LabelTabStyle.Button)
            {
                backgroundLayer.InsertSublayer(gradient, 0);
            }

        }

        public UIColor TintColor
        {
            set
            {
                tintColor = value;
            }
        }

        public UIColor TextColor
        {
            set
            {
                textColor = value;
            }
        }

        /// <summary>
        /// Styles a button as selected: full alpha, then styling by theme.
        /// </summary>
        private void StyleButtonSelected(UIButton button)
        {
            button.Alpha = 1;
            if (Theme==LabelTabStyle.Button)
            {
                // Under the Button theme the button is sized to fit and gets a bundled image view
                // inserted at index 0, behind its title. A button exactly 49 points tall after
                // truncation gets the image one point lower and five points shorter; any other
                // height gets it over the whole frame.
                button.SizeToFit();
                if ((int)button.Frame.Height == 49)
                {
                    var imageview = new UIImageView(new CGRect(0, 1, button.Frame.Width, button.Frame.Height - 5));
                    imageview.Image = UIImage.FromBundle("TabActive-883");
                    button.InsertSubview(imageview, 0);
                }
                else
                {
                    var imageview = new UIImageView(new CGRect(0, 0, button.Frame.Width, button.Frame.Height));
                    imageview.Image = UIImage.FromBundle("TabActive-883");
                    button.InsertSubview(imageview, 0);
                }

                // The glow is a tint-coloured shadow with no offset. Otherwise AddButtonShadow
                // gives a faint black shadow one point down.
                if (TextGlowButton == true)
                {
                    //add effect shadow
                    button.Layer.ShadowOpacity = 1.0f;
                    button.Layer.ShadowColor =  tintColor.ColorWithAlpha(0.7f).CGColor;
                    button.Layer.ShadowRadius = 6.0f;
                    button.Layer.CornerRadius = ButtonCornerRadius;
                    button.Layer.ShadowOffset = new CGSize(0,0);
                }
                else
                {
                    if (AddButtonShadow == true)
                    {
                        button.Layer.ShadowOffset = new CGSize(0, 1);
                        button.Layer.ShadowOpacity = 1;
                        button.Layer.ShadowRadius = 1.0f;
                        button.Layer.ShadowColor = UIColor.Black.ColorWithAlpha(0.12f).CGColor;
                        button.Layer.CornerRadius = ButtonCornerRadius;
                    }
                }
            }
            else if(Theme == LabelTabStyle.Lines || Theme == LabelTabStyle.Rond)
            {
                // Lines and Rond show selection with the tint title colour and move the bar to the
                // bottom of the view, with the button's width plus one point.
                button.SetTitleColor(tintColor, UIControlState.Normal);
                button.SizeToFit();

                barView.Frame = new CGRect(barView.Frame.Location.X, this.Frame.Height - barView.Frame.Size.Height, button.Frame.Width + 1.0f, BarHeight);
                barView.BringSubviewToFront(button);
                barView.BackgroundColor = UIColor.Clear;
                if (barView.Superview == null)
                {
                    barView.AddSubview(button);
                }
            }
            // Keeps the selected button above its neighbours in the scroll view.
            scroll.BringSubviewToFront(button);
        }

        /// <summary>
        /// Fades the bar and the selected button in. Both are set transparent and a fade transition
        /// is added to their layers. Then the button is styled as selected, ValueChanged is raised,
        /// and both return to full alpha.
        /// </summary>
        public void AnimatedFromRightIn()
        {
            barView.Alpha = 0;
            buttons[selectedIndex].Alpha = 0;
            CATransition transition = CATransition.CreateAnimation();
            transition.StartProgress = 0.2f;
            transition.EndProgress = 1.0f;
            transition.Duration = 0.3;
            transition.SubType = CATransition.TransitionFromLeft;
            transition.Type = CATransition.TransitionFade;
            InvokeOnMainThread(delegate
                {
                    barView.Layer.AddAnimation(transition, CATransition.TransitionFade);
                    buttons[selectedIndex].Layer.AddAnimation(transition, CATransition.TransitionFade);
                });
            StyleButtonSelected(buttons[selectedIndex]);
            CallChanged();
            barView.Alpha = 1;
            buttons[selectedIndex].Alpha = 1;
        }

        /// <summary>
        /// Unselected buttons are dimmed to 60% alpha and sized to fit. The Button theme drops the
        /// shadow and corner radius; Lines and Rond restore the text colour.
        /// </summary>
        private void StyleButtonNotSelected(UIButton button)
        {
            if (Theme == LabelTabStyle.Button)
            {
                button.Layer.ShadowOpacity = 0;
                button.Layer.CornerRadius = 0;
                button.Alpha = 0.6f;
                button.SizeToFit();

            }
            else if (Theme == LabelTabStyle.Lines || Theme == LabelTabStyle.Rond)
            {
                button.SetTitleColor(textColor, UIControlState.Normal);
                button.Alpha = 0.6f;
                button.SizeToFit();
            }
        }

        public void Update()
        {
        }

        #region layout
        /// <summary>
        /// Lays out the arrows, the bar background and the buttons, then decides whether the arrows
        /// show.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            scroll.ContentSize = new CGSize(Bounds.Width, Bounds.Height);
            int x = 30;
            // Weergave 11 gets 20×20 arrows 10 points down; any other value gets 10×15 arrows 5
            // points down. The right arrow sits 30 points in from the right edge.
            if (Weergave == 11)
            {

                LeftArrow.Frame = new CGRect(3f, 10, 20f, 20f);
                RightArrow.Frame = new CGRect(Frame.Width - 30f, 10, 20f, 20f);
            }
            else
            {
                LeftArrow.Frame = new CGRect(3f, 5, 10f, 15f);
                RightArrow.Frame = new CGRect(Frame.Width - 30f, 5, 10f, 15f);
            }
            if (ShowBar)
            {
                scrollViewBgImageView.Frame = new CGRect(0, 0, this.Frame.Width, this.Frame.Height);
            }
            // The bar starts at half the screen width; the loop takes its width from the buttons.
            CGRect barPosition = new CGRect(UIScreen.MainScreen.Bounds.Width / 2.0f, this.Frame.Height - BarHeight, 0, 0);
            if (buttons != null)
                for (int i = 0; i < buttons.Count; i++)
                {
                    //create styles
                    nfloat currentWidth = buttons[i].Frame.Width;
                    nfloat currentHeight;
                    if (Theme == LabelTabStyle.Lines || Theme == LabelTabStyle.Rond)
                    {
                        // Lines and Rond buttons span nearly the full view height: a 44-point view
                        // gives 44 − 7 + 7 = 44. The Button theme uses ButtonHeight instead, so a
                        // 44-point view centres a 25-point button at y = 9.5.
                        currentHeight = Frame.Height - (BarHeight * 2) + 7;
                    }
                    else
                    {
                        currentHeight = ButtonHeight;
                    }
                    // Each button starts at x with its current width plus ButtonPadding and is
                    // centred vertically.
                    buttons[i].Frame = new CGRect(x, ((Frame.Height - currentHeight) / 2), currentWidth + ButtonPadding, currentHeight);
                    buttons[i].ContentMode = UIViewContentMode.Center;
                    buttons[i].TitleLabel.ContentMode = UIViewContentMode.Center;

                    barPosition.Width = buttons[i].Frame.Size.Width;
                    if (i == selectedIndex)
                    {
                        StyleButtonSelected(buttons[i]);
                    }
                    else
                    {
                        StyleButtonNotSelected(buttons[i]);
                    }

                    // x starts at 30. The next x uses the width after styling, which calls
                    // SizeToFit, plus ButtonMargin, both truncated to int.
                    x += (int)buttons[i].Frame.Size.Width + (int)ButtonMargin;
                }
            // Themes other than Button and Rond place the bar here; Rond places it in
            // StyleButtonSelected.
            if (buttons != null && buttons.Count > 0 && Theme != LabelTabStyle.Button && Theme != LabelTabStyle.Rond)
            {
                barView.Frame = new CGRect(barPosition.Location.X, this.Frame.Height - BarHeight, barPosition.Size.Width + 1.0f, BarHeight);
                barView.BringSubviewToFront(buttons[selectedIndex]);
            }
            if (cleanedUp == false)
            {
                // addedNew is set by RemoveTab and is consumed here once.
                if (addedNew == false)
                {
                    scroll.ContentSize = new CGSize(Bounds.Width, Bounds.Height);
                }
                else
                {
                    addedNew = false;
                }
                // Arrows and bouncing turn on when the tabs, estimated from the first button's
                // width, are wider than the view. Five 80-point buttons with margin 1 give 5 × 80
                // − 4 × 1 = 396, which is over a 320-point view.
                if (buttons.Count > 0 && (buttons.Count * buttons[0].Bounds.Size.Width) - ((buttons.Count - 1) * ButtonMargin) > Bounds.Width)
                {
                    LeftArrow.Hidden = false;
                    RightArrow.Hidden = false;
                    scroll.Bounces = true;
                }
                else
                {
                    LeftArrow.Hidden = true;
                    RightArrow.Hidden = true;
                    scroll.Bounces = false;
                }
            }
        }
        #endregion

        #region Actions

        /// <summary>
        /// Handles a tab tap. The work runs on a Task so that the pauses below do not block the
        /// main thread. Every UIKit change inside is sent back with InvokeOnMainThread.
        /// </summary>
        public void ButtonClick(object sender, EventArgs e)
        {
            int corrector = 1;
            if (enableAnimations == false)
                corrector = 0;

            Task.Factory.StartNew(() =>
                {
                    // Remove previous style of earlier selected button
                    UIButton button = ((UIButton)sender), selected = (selectedButton != null) ? selectedButton : (UIButton)sender;
                    selected.Layer.RemoveAllAnimations();
                    this.InvokeOnMainThread(() =>
                        {
                            StyleButtonNotSelected(selected);
                            barView.Layer.RemoveAllAnimations();
                        });

                    // Select new button and add change style
                    selectedButton = button;
                    // Tag is used as the list index, so it must equal the button's position in
                    // buttons.
                    selectedIndex = (int)button.Tag;
                    this.InvokeOnMainThread(() =>
                        {
                            StyleButtonSelected(selectedButton);
                        });

                    // With animations on, the bar gets a 0.6-second fade transition; every theme
                    // takes the same case.
                    if (enableAnimations == true)
                    {
                        this.InvokeOnMainThread(delegate
                            {
                                CATransition transition = CATransition.CreateAnimation();
                                switch (Theme)
                                {
                                    case LabelTabStyle.Lines:
                                    default:
                                        transition.StartProgress = 0.0f;
                                        transition.EndProgress = 1.0f;
                                        transition.Duration = 0.6f;
                                        barView.Layer.AddAnimation(transition, CATransition.TransitionFade);
                                        break;

                                }
                            });
                    }

                    if (enableAnimations == true)
                    {
                        //do delay for some animation if required
                        System.Threading.Thread.Sleep(1);
                    }


                    this.InvokeOnMainThread(delegate
                        {
                            StyleButtonSelected(button);
                        });

                    // This is only reached with animations on, where corrector is 1, so the pause
                    // is max(0.5, 0.5) × 350 = 175 milliseconds.
                    if (enableAnimations == true)
                        System.Threading.Thread.Sleep(Convert.ToInt32(Math.Max(0.5f, 0.5f * corrector) * 1 * 350));

                    this.InvokeOnMainThread(() =>
                        {
                            if (enableAnimations == true)
                            {
                                CATransition transition = CATransition.CreateAnimation();
                                switch (Theme)
                                {
                                    case LabelTabStyle.Lines:
                                    default:
                                        transition.StartProgress = 0.2f;
                                        transition.EndProgress = 1.0f;
                                        transition.Duration = 0.6;
                                        transition.SubType = CATransition.TransitionFromLeft;
                                        transition.Type = CATransition.TransitionFade;
                                        barView.Layer.AddAnimation(transition, CATransition.TransitionFade);
                                        break;

                                }
                                buttons[selectedIndex].Layer.AddAnimation(transition, CATransition.TransitionFade);
                            }
                            // Runs after the selection styling, so every button but the new one
                            // ends in the not-selected style.
                            buttons.ForEach(b => { if (b != button) StyleButtonNotSelected(b); });
                        });

                    // Raises ValueChanged after the styling is queued. With animations on,
                    // CallChanged adds its own 200-millisecond pause.
                    CallChanged();
                });


        }

        #endregion

        private void CallChanged()
        {
            int corrector = 1;
            if (enableAnimations == false)
                corrector = 0;
            Task.Factory.StartNew(() =>
                {
                    if (enableAnimations == true)
                    {
                        // With animations on, listeners are notified after 200 milliseconds; they
                        // are always notified on the main thread.
                        System.Threading.Thread.Sleep(Convert.ToInt32(0.2f * corrector * 1 * 1000));
                    }

                    // Copies the event to a local, so a listener removed after the null check
                    // cannot leave a null delegate to invoke.
                    var handler = ValueChanged;
                    if (handler != null)
                    {
                        this.InvokeOnMainThread(() => handler.Invoke(this, new EventArgs()));
                    }

                });
        }

        void ICanUnwireEvents.DoUnwireEvents()
        {
        }

        /// <summary>
        /// Adds a default fade transition to the layer, so the alpha change that follows fades
        /// rather than jumps.
        /// </summary>
        private void AnimatedArrow(UIView arrow, nfloat too)
        {
            CATransition transition = CATransition.CreateAnimation();
            arrow.Layer.AddAnimation(transition, CATransition.TransitionFade);
            arrow.Alpha = too;
        }

        /// <summary>
        /// Keeps the arrows in step with the scroll. The right arrow fades out once the offset
        /// reaches the last page, estimated from the first button's width; the left arrow fades out
        /// at offset 0. Otherwise both snap back to full alpha.
        /// </summary>
        private void OnScrolled(object sender, EventArgs e)
        {
            // Example: five 80-point buttons with margin 1 hide the right arrow from offset 4 × 81
            // = 324.
            if (scroll.ContentOffset.X >= (float)(this.buttons.Count - 1) * ((this.buttons[0].Bounds.Width + ButtonMargin)))
            {
                // Fading only from full alpha keeps repeated scroll events from restarting the
                // transition.
                if (this.RightArrow.Alpha == 1.0)
                {
                    AnimatedArrow(RightArrow, 0.0f);
                }
            }
            else
            {
                this.RightArrow.Alpha = 1.0f;
            }

            if (scroll.ContentOffset.X == 0f)
            {
                if (this.LeftArrow.Alpha == 1.0)
                {
                    AnimatedArrow(LeftArrow, 0.0f);
                }
            }
            else
            {

                this.LeftArrow.Alpha = 1.0f;
            }
        }

        /// <summary>
        /// Used by the runtime to wrap a native object. It builds no lists, scroll view, bar or
        /// arrows.
        /// </summary>
        public LabelTabScrollView(IntPtr ptr) : base(ptr)
        {
        }

        /// <summary>
        /// Builds the scroll view, a zero-width bar at the bottom and the hidden arrows; tabs are
        /// added afterwards with InsertSegment.
        /// </summary>
        public LabelTabScrollView(CGRect rect, UIColor tintColor, int weergave, LabelTabStyle style) : base(rect)
        {
            labels = new List<string>();
            buttons = new List<UIButton>();
            selectedButton = null;
            selectedIndex = 0;

            this.Theme = style;
            this.Weergave = weergave;
            this.tintColor = tintColor;

            //use default tint color if it is not available
            if (tintColor == null)
            {
                // A null tint falls back to this light blue, which also colours the bar.
                this.tintColor = UIColor.FromRGB(153, 202, 255);
            }

            font = UIFont.BoldSystemFontOfSize(UIFont.SystemFontSize);

            BackgroundColor = UIColor.Clear;

            // The tabs scroll sideways between the two arrows; the bar marks the selected tab.
            scroll = new UIScrollView(new CGRect(0, 0, rect.Width, rect.Height))
            {
                ShowsHorizontalScrollIndicator = false,
                AutoresizingMask = UIViewAutoresizing.FlexibleWidth
            };
            // Arrow visibility follows the scroll position through OnScrolled.
            scroll.Scrolled += OnScrolled;
            AddSubview(scroll);

            barView = new DWImageView(new CGRect(0, rect.Height - BarHeight, 0, BarHeight)) { BackgroundColor = this.tintColor };
            scroll.AddSubview(barView);

            LeftArrow = new UIImageView(UIImage.FromBundle("ArrowLeft")) { Hidden = true };
            RightArrow = new UIImageView(UIImage.FromBundle("ArrowRight")) { Hidden = true };
            AddSubview(LeftArrow);
            AddSubview(RightArrow);
        }

        /// <summary>
        /// Creates a fitted button with the stored font and the given tag. Position -1 appends. Any
        /// other position shifts later buttons one place right, so inserting X at 1 into [A, B, C]
        /// gives [A, X, B, C]. Tags of shifted buttons stay as they were, and ButtonClick reads the
        /// tag as the index.
        /// </summary>
        public void InsertSegment(string title, int position = -1, int tag = 0)
        {

            UIButton button = new UIButton(CGRect.Empty);
            button.SetTitle(title, UIControlState.Normal); //add labeltitle in buttons
            button.TitleLabel.Font = font;
            button.Tag = tag;
            button.SizeToFit();


            if (position == -1)
            {
                button.TouchUpInside += ButtonClick;
                buttons.Add(button);
                scroll.AddSubview(button);
            }
            else
            {
                // When the button at the selected index is being shifted, its TouchUpInside
                // handler is removed before the move and added back at its new index, position +
                // 1.
                bool unwireClickToExisting = this.selectedIndex == position;
                if (unwireClickToExisting == true)
                {
                    buttons[position].TouchUpInside -= ButtonClick;
                }
                // Grows the list by one slot so the loop can copy each button one place up,
                // starting from the end.
                buttons.Add(null);
                for (int i = buttons.Count - 1; i >= position; i--)
                {
                    if (i == position)
                    {
                        button.TouchUpInside += ButtonClick; buttons[i] = button; scroll.AddSubview(button);
                    }
                    else
                    {
                        buttons[i] = buttons[i - 1];
                    }
                }
                if (unwireClickToExisting == true)
                {
                    buttons[position + 1].TouchUpInside += ButtonClick;
                }
            }
        }

        public bool EnableAnimations { set { enableAnimations = value; } }

        /// <summary>
        /// Removes the button from the view and the list and keeps the selection on a valid button.
        /// Removing the selected tab selects the one that slides into its index, or the first tab
        /// if it was the last. Removing an earlier tab shifts selectedIndex down, so selection 3
        /// becomes 2 when tab 1 is removed. ValueChanged is not raised.
        /// </summary>
        public void RemoveTab(int index)
        {
            var element = buttons[index];
            element.RemoveFromSuperview();
            buttons.RemoveAt(index);

            //reselect index and select new button
            if (selectedIndex == index)
            {
                if (buttons.Count > index)
                    selectedButton = buttons[index];
                else
                {
                    if (buttons.Count > 0)
                        selectedButton = buttons[0];
                    else
                        selectedButton = null;
                    selectedIndex = 0;
                }
            }
            else if (index < selectedIndex)
                selectedIndex--;

            // Makes the next layout pass skip resetting the content size once.
            addedNew = true;
            SetNeedsLayout();
        }
    }
}
