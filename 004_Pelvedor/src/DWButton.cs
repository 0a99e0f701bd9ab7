/*
 * A UIButton subclass that adds title fitting, image tinting, layer delegates, value binding and a
 * single switchable click handler. Clicks start at a UIKit touch event (TouchDown or
 * TouchUpInside, as ClickType chooses) and reach HandleTouchUpInside, which raises the private
 * onClick delegate. The OnClick accessor replaces any earlier handler instead of adding to it. A
 * bound IControlDataBinding pushes new values onto the main thread into Value, which sends them
 * through the SetImage override, so proxies are cleared and OnImageChanged listeners run before
 * UIKit shows the image. Initialize and DoUnwireEvents reset the touch wiring so a handler is not
 * attached twice.
 */
using System;
using System.Collections.Generic;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using UIKit;
using System.Drawing;

namespace Pelvedor
{
    partial class DWButton : UIButton, ICanUnwireEvents, ILayoutTemplateControl
    {
        /// <summary>
        /// The room kept around the button's title and image together.
        /// </summary>
        internal UIEdgeInsets CompoundEdgeInsets
        {
            // Reads and writes UIKit's ContentEdgeInsets directly, so both names always agree.
            get { return ContentEdgeInsets; }
            set { ContentEdgeInsets = value; }
        }

        DWButtonType           type;
        /// <summary>
        /// Extra layers that LayoutSubviews redraws, with null meaning none. That loop calls
        /// SetNeedsDisplay on each entry without a null check, so entries are expected to be
        /// non-null.
        /// </summary>
        CALayer[]              layers;
        /// <summary>
        /// Only the (CGRect, Style) constructor assigns it; SizeToFit reads its ImageTitleSpacing.
        /// </summary>
        Style                  style;
        /// <summary>
        /// Image proxies the button holds; every call to the SetImage(UIImage, UIControlState)
        /// override disposes and clears them before the new image is applied.
        /// </summary>
        List<UIImageProxy>     proxies = new List<UIImageProxy>();
        bool                   buttonTypeInitialized = false;
        bool                   bindingInitialized;
        IControlDataBinding    binding;
        /// <summary>
        /// Last value pushed through Value, kept even when it is not a UIImage and so shows no
        /// image.
        /// </summary>
        object                 boundValue;

        //Called if image changed (called multiple times if animated image)
        Action<UIImage>        onImageChanged = null;

        /// <summary>
        /// Fires with each image handed to the SetImage(UIImage, UIControlState) override,
        /// including null, before UIKit applies it. Images that SetButtonImage sets go straight to
        /// the base class and do not raise it.
        /// </summary>
        public event Action<UIImage> OnImageChanged
            {
                add
                {
                    onImageChanged+=value;
                }
                remove
                {
                    onImageChanged-=value;
                }
            }

        /// <summary>
        /// Any nonzero value turns on the resizing branch of SetButtonImage, which copies it to
        /// AutoresizingMask and calls SizeToFit.
        /// </summary>
        public UIViewAutoresizing   AutoResizeToImage;

        public AMSize? DeclaredSize { get; set; }

        /// <summary>
        /// Where the button sits in its superview, e.g. DWAlignment.Right for the right edge.
        /// </summary>
        internal DWAlignment Dock { get; set; }

        /// <summary>
        /// Once true, every SetTitle call ends with AutosizeToTitle; no member here sets it back to
        /// false.
        /// </summary>
        bool                   refit;

        /// <summary>
        /// Sizes the button to its title plus the title insets.
        /// </summary>
        internal void AutosizeToTitle()
            {
                // A null current title is measured as empty, so the size comes from the title
                // insets alone.
                var title = CurrentTitle ?? string.Empty;
                var size = StringSize(title, TitleLabel.Font);
                var insets = TitleEdgeInsets;
                // Keeps the origin and replaces only the size. For example, a 20×17 title with
                // insets top 4, left 8, bottom 4, right 8 gives a 36×25 frame.
                Frame = new CGRect(Frame.Location, new CGSize(size.Width + insets.Left + insets.Right, size.Height + insets.Top + insets.Bottom));
            }

        /// <summary>
        /// From now on every new title sizes the button to fit it.
        /// </summary>
        internal void SetRefit()
            {
                refit = true;
            }

        /// <summary>
        /// Calls the base first so CurrentTitle already holds the new text when AutosizeToTitle
        /// measures it. Refitting runs for whichever state is passed, but it always measures
        /// CurrentTitle.
        /// </summary>
        public override void SetTitle(string title, UIControlState forState)
            {
                base.SetTitle(title, forState);
                if(refit)
                    AutosizeToTitle();
            }

        bool                   disposed;
        /// <summary>
        /// Kept in its own field because the resizable image is rebuilt from it; reading CapInsets
        /// never looks at the background image.
        /// </summary>
        UIEdgeInsets           capInsets;

        /// <summary>
        /// The caps of the background image; setting them makes the normal background stretch
        /// between them.
        /// </summary>
        public UIEdgeInsets CapInsets
            {
                get
                {
                    return capInsets;
                }
                set
                {
                    // Setting the insets before any Normal background exists only stores them;
                    // only the Normal background is made resizable.
                    capInsets=value;
                    var background = BackgroundImageForState(UIControlState.Normal);
                    if(background!=null)
                        SetBackgroundImage(background.CreateResizableImage(value), UIControlState.Normal);
                }
            }

        public UIColor              ImageColor;

        public bool StrechImage
            {
                set
                {
                    // Only true does anything: zero cap insets make the whole Normal background
                    // resizable with no fixed caps. False leaves the current insets as they are.
                    if(value)
                        CapInsets=new UIEdgeInsets(0, 0, 0, 0);
                }
            }

        /// <summary>
        /// Default does nothing and Glow goes to StyleAsGlowButton. Any other type is resolved by
        /// its full name, created with Activator and installed as the delegate of the button's own
        /// layer. The resolved type must derive from DWButtonLayerDelegate and have a parameterless
        /// constructor.
        /// </summary>
        public void InitializeButtonType(DWButtonType type)
            {
                if(type!=DWButtonType.Default)
                {
                    if(type==DWButtonType.Glow)
                        StyleAsGlowButton();
                    else
                    {
                        if(layers!=null)
                        {
                            // Skips creating a second delegate when one of the extra layers
                            // already has a delegate of this type, compared by full type name.
                            foreach (var layer in layers)
                                if(layer!=null && layer.Delegate?.GetType().FullName==type.FullName())
                                {
                                    //LAYER EXISTS
                                    return;
                                }
                        }

                        // Type.GetType with a name that is not assembly-qualified searches only
                        // the calling assembly and the core library. When nothing is found, the
                        // layer keeps its current delegate.
                        var delegateType = Type.GetType(type.FullName());

                        if(delegateType!=null)
                        {
                            var layerDelegate = Activator.CreateInstance(delegateType) as DWButtonLayerDelegate;

                            Layer.Delegate=layerDelegate;

                            // Draws once straight away with the current graphics context, then
                            // queues a regular redisplay through ScheduleLayerDisplay.
                            layerDelegate.DrawLayer(Layer, UIGraphics.GetCurrentContext());

                            ScheduleLayerDisplay(Layer);
                        }
                    }
                }
            }

        public void SetImage(string imageId, UIControlState state)
            {
                // Loads by name from the app bundle. When no such image exists, the current image
                // is left as it is rather than cleared.
                var img = UIImage.FromBundle(imageId);

                if(img!=null)
                    SetImage(img, state);
            }

        /// <summary>
        /// Write-only; each assignment reruns InitializeButtonType.
        /// </summary>
        public DWButtonType ButtonType
        {
            set
            {
                InitializeButtonType(value);
            }
        }

        public DWButton(IControlDataBinding binding)
            {
                // Goes through the Binding setter, so a non-null binding is subscribed during
                // construction.
                Binding = binding;
            }

        /// <summary>
        /// The color and width of the button's border.
        /// </summary>
        internal CoreGraphics.CGColor LayerBorderColor
        {
            get { return Layer.BorderColor; }
            set { Layer.BorderColor = value; }
        }

        internal nfloat LayerBorderWidth
        {
            get { return Layer.BorderWidth; }
            set { Layer.BorderWidth = value; }
        }

        /// <summary>
        /// The button's title in every state.
        /// </summary>
        internal string CaptionString
        {
            // Reads and writes only the Normal-state title; UIKit shows the Normal title for other
            // states that have no title of their own. Writing goes through the SetTitle override,
            // so refitting applies.
            get { return Title(UIControlState.Normal); }
            set { SetTitle(value, UIControlState.Normal); }
        }

        internal bool ButtonEnabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        public DWButton()
            {
            }

        public DWButton(CGRect rect, Style style) : base(rect)
            {
                this.style=style;
            }

        /// <summary>
        /// A button of the frame with the title in the system font of the size and weight, its
        /// colour, alignment, lines and line breaks, image (none when null), whether it is shown
        /// as selected, and its background colour, for the screen given.
        /// </summary>
        public DWButton(CGRect rect, string title, float size, UIFontWeight weight, UIColor color, UITextAlignment alignment, int lines, UILineBreakMode lineBreak, UIImage image, bool selected, UIColor background, object widget) : this(rect)
        {
            // This is the SetTitle override, but refit is still false during construction, so
            // nothing is resized yet.
            SetTitle(title, UIControlState.Normal);
            SetTitleColor(color, UIControlState.Normal);
            TitleLabel.Font = UIFont.SystemFontOfSize(size, weight);
            TitleLabel.TextAlignment = alignment;
            TitleLabel.Lines = lines;
            TitleLabel.LineBreakMode = lineBreak;
            if (image != null)
                SetImage(image, UIControlState.Normal);
            // Initialize later resets Selected to false through HandleEvent.
            Selected = selected;
            BackgroundColor = background;
        }

        public DWButton(CGRect rect) : base(rect)
            {
            }

        public DWButton(DWButtonType type)
            {
                ButtonType = type;
            }

        /// <summary>
        /// Used when the runtime wraps a native object that already exists; fields keep their
        /// default values.
        /// </summary>
        public DWButton(IntPtr ptr) : base(ptr)
            {
            }

        /// <summary>
        /// A button of that frame showing the content view (with its label) that runs click when tapped.
        /// </summary>
        public DWButton(UIButtonType type, CGRect frame, UIView content, UILabel label, Action click) : base(frame)
            {
                // A content view built with zero width is first sized to the button's bounds so it
                // fills the button.
                if (content.Frame.Width == 0)
                    content.Frame = Bounds;
                AddSubview(content);
                // The lambda is added straight to TouchUpInside, outside onClick, so
                // RemoveAllClickEvents and DoUnwireEvents do not detach it. It ignores sender and
                // args.
                TouchUpInside += (sender, e) => click();
            }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one HandleTouchUpInside
        /// subscription, even when Initialize runs repeatedly. The last call clears the highlighted
        /// and selected look without invoking onClick.
        /// </summary>
        public void Initialize()
            {
                this.bindingInitialized=false;
                TouchUpInside-=HandleTouchUpInside;
                TouchUpInside+=HandleTouchUpInside;
                HandleEvent(null, resetEvent: true);
            }

        /// <summary>
        /// Redraws the layer on the next main-loop pass.
        /// </summary>
        void ScheduleLayerDisplay(CALayer layer)
            {
                // BeginInvokeOnMainThread queues the call and returns, so the redraw happens after
                // the current code finishes, even on the main thread.
                BeginInvokeOnMainThread(layer.SetNeedsDisplay);
            }

        /// <summary>
        /// A reset clears the pressed look; otherwise the click handler runs.
        /// </summary>
        void HandleEvent(EventArgs e, bool resetEvent = false)
            {
                if(resetEvent)
                {
                    Highlighted=false;
                    Selected=false;
                    return;
                }
                // A null EventArgs is replaced with EventArgs.Empty, so handlers get a non-null
                // value from this path.
                onClick?.Invoke(this, e ?? EventArgs.Empty);
            }

        bool Disposed()
            {
                return disposed;
            }

        protected override void Dispose(bool disposing)
            {
                // Set before the base dispose, so a main-thread block that SetButtonImage queued
                // and that runs afterwards sees the flag and returns.
                disposed=true;
                base.Dispose(disposing);
            }

        void StyleAsGlowButton()
            {
                if(layers!=null)
                {
                    foreach (var layer in layers)
                        if(layer!=null && layer.Delegate?.GetType().FullName==type.FullName())
                            return; //LAYER EXISTS
                }
            }

        /// <summary>
        /// After UIKit positions the title and image, each extra layer is asked to redraw so its
        /// drawing follows the new size.
        /// </summary>
        public override void LayoutSubviews()
            {
                base.LayoutSubviews();

                if(layers!=null)
                {
                    foreach(var layer in layers)
                        layer.SetNeedsDisplay();
                }
            }

        /// <summary>
        /// After the base sizes the button, the insets stack the image above the title with
        /// style.ImageTitleSpacing between them. For example, a 30-point image, a 20-point title
        /// and spacing 6 give totalHeight 56, image insets (-20, 0, 6, -titleWidth) and title
        /// insets (6, -30, -56, 0).
        /// </summary>
        public override void SizeToFit()
            {
                base.SizeToFit();

                var frame = Frame;
                var size = frame.Size;
                var spacing = style.ImageTitleSpacing;
                var imageRect = ImageView.Frame;
                var titleRect = TitleLabel.Frame;

                var totalHeight = (imageRect.Size.Height + titleRect.Size.Height + spacing);

                ImageEdgeInsets = new UIEdgeInsets(
                    -titleRect.Size.Height, 0.0f, spacing, -titleRect.Size.Width);

                TitleEdgeInsets = new UIEdgeInsets(
                    spacing, -imageRect.Size.Width, -totalHeight, 0);
            }

        /// <summary>
        /// Attached to TouchDown or TouchUpInside, as ClickType chooses. It raises onClick with the
        /// button as sender and EventArgs.Empty, dropping the UIKit arguments; being virtual, a
        /// subclass can override it.
        /// </summary>
        protected virtual void HandleTouchUpInside(object sender, EventArgs e)
            {
                onClick?.Invoke(this, EventArgs.Empty);
            }

        /// <summary>
        /// Detaches only the TouchUpInside wiring. A TouchDown subscription made through ClickType
        /// stays attached, but with onClick null it raises nothing.
        /// </summary>
        public void DoUnwireEvents()
            {
                bindingInitialized=false;
                TouchUpInside-=HandleTouchUpInside;
                onClick=null;
            }

        void ClearProxies()
            {
                // Each proxy is disposed before the list is emptied; the same list object is
                // reused.
                proxies.ForEach(x => x.Dispose());
                proxies.Clear();
            }

        /// <summary>
        /// Listeners see the new image before UIKit applies it, so ImageForState inside a handler
        /// still returns the old one.
        /// </summary>
        public override void SetImage(UIImage image, UIControlState forState)
            {
                ClearProxies();
                onImageChanged?.Invoke(image);

                base.SetImage(image, forState);
            }

        /// <summary>
        /// Runs its work through RunOnMainThread and does nothing once the button is disposed. With
        /// ImageColor set, the image is tinted before it is shown. The frame is then set to the
        /// image size. A null image sets no image and leaves the frame alone, but the
        /// AutoResizeToImage branch still runs.
        /// </summary>
        void SetButtonImage(UIImage image, UIControlState state)
            {
                UtilityMethods.RunOnMainThread(() =>
                    {
                        if(this.Disposed())
                            return;

                        if(image != null)
                        {
                            if(ImageColor != null)
                            {
                                // Opaque false keeps transparency, and the main screen's scale
                                // keeps the tinted copy as sharp as the source on high-density
                                // screens.
                                UIGraphics.BeginImageContextWithOptions(image.Size,
                                                                        false,
                                                                        UIScreen.MainScreen.Scale);

                                CGContext context = UIGraphics.GetCurrentContext();

                                ImageColor.SetFill();
                                // Core Graphics puts the origin at the bottom left, so the context
                                // is flipped vertically before DrawImage; without the flip the
                                // tinted image comes out upside down.
                                context.TranslateCTM(0, image.Size.Height);
                                context.ScaleCTM(1.0f, -1.0f);

                                var imageRect = new CGRect(0, 0, image.Size.Width, image.Size.Height);
                                context.DrawImage(imageRect, image.CGImage);
                                // SourceIn keeps the fill only where the drawn image has alpha, so
                                // the result is the image's shape in ImageColor, with its own
                                // colours replaced.
                                context.SetBlendMode(CGBlendMode.SourceIn);
                                context.FillRect(imageRect);

                                var coloredImage = UIGraphics.GetImageFromCurrentImageContext();
                                // Ends the context opened above, after the image has been taken
                                // from it.
                                UIGraphics.EndImageContext();

                                base.SetImage(coloredImage, state);
                            }
                            else
                                base.SetImage(image, state);
                        }

                        if(image != null)
                        {
                            // The frame takes the image size in points.
                            Frame = new CGRect(Frame.Location,
                                               new CGSize(image.Size.Width,
                                                          image.Size.Height));
                        }

                        // AutoResizeToImage is a flags value; any nonzero combination enters this
                        // branch.
                        if(AutoResizeToImage > 0)
                        {
                            AutoresizingMask = AutoResizeToImage;
                            // This is the class's own SizeToFit, so it also rewrites the image and
                            // title insets and reads style.
                            SizeToFit();

                            // After SizeToFit, the frame is set back to the image size through
                            // RunOnMainThread. The final size is the image size, and the insets
                            // from SizeToFit stay.
                            if(image != null)
                                UtilityMethods.RunOnMainThread(() =>
                                    Frame = new CGRect(Frame.Location,
                                                       new CGSize(image.Size.Width,
                                                                  image.Size.Height)));
                        }
                    });
            }

        /// <summary>
        /// TouchUpInside is the event OnClick wires when ClickType has never been set.
        /// </summary>
        ButtonClickType buttonClickType = ButtonClickType.TouchUpInside;

        /// <summary>
        /// Write-only. Each assignment also clears the current onClick through
        /// RemoveAllClickEvents, so a handler must be added through OnClick after ClickType is set.
        /// A value the switch does not list leaves no touch event wired.
        /// </summary>
        internal ButtonClickType ClickType
            {
                set
                {
                    buttonClickType=value;
                    RemoveAllClickEvents();
                    TouchDown-=HandleTouchUpInside;
                    TouchUpInside-=HandleTouchUpInside;

                    switch(value)
                    {
                        case ButtonClickType.TouchDown:
                            TouchDown+=HandleTouchUpInside;
                            break;

                        case ButtonClickType.TouchUpInside:
                            TouchUpInside+=HandleTouchUpInside;
                            break;
                    }
                }
            }

        /// <summary>
        /// The single click handler: OnClick overwrites it, _OnClick adds to it, and
        /// RemoveAllClickEvents and DoUnwireEvents set it to null.
        /// </summary>
        event EventHandler onClick = null;

        /// <summary>
        /// Unlike OnClick, adds to onClick without touching the touch wiring, so handlers added
        /// here fire only once something else has wired HandleTouchUpInside.
        /// </summary>
        protected event EventHandler _OnClick
            {
                add
                {
                    onClick+=value;
                }
                remove
                {
                    onClick-=value;
                }
            }

        /// <summary>
        /// Adding replaces any earlier handler instead of combining them, so only the last one
        /// added runs. Removing drops whichever handler is current, not just the one passed.
        /// </summary>
        internal event EventHandler OnClick
            {
                add
                {
                    // RemoveAllClickEvents skips its removals when onClick is null, so the
                    // remove-then-add below is what keeps a single HandleTouchUpInside
                    // subscription.
                    RemoveAllClickEvents();
                    onClick=value;

                    switch(buttonClickType)
                    {
                        case ButtonClickType.TouchDown:
                            TouchDown-=HandleTouchUpInside;
                            TouchDown+=HandleTouchUpInside;
                            break;

                        case ButtonClickType.TouchUpInside:
                            TouchUpInside-=HandleTouchUpInside;
                            TouchUpInside+=HandleTouchUpInside;
                            break;
                    }
                }
                remove
                {
                    RemoveAllClickEvents();
                }
            }

        /// <summary>
        /// Does nothing when onClick is already null, so touch wiring set by ClickType alone stays
        /// attached. Otherwise it detaches HandleTouchUpInside from each touch event it might be
        /// on. Each -= removes one subscription, so a repeated line removes one more.
        /// </summary>
        internal void RemoveAllClickEvents()
            {
                if (onClick!=null)
                {
                    onClick=null;
                    TouchDown-=HandleTouchUpInside;
                    TouchUpInside-=HandleTouchUpInside;
                    TouchDown-=HandleTouchUpInside;
                    TouchUpInside-=HandleTouchUpInside;
                    TouchDownRepeat-=HandleTouchUpInside;
                    TouchDragEnter-=HandleTouchUpInside;
                    TouchDragExit-=HandleTouchUpInside;
                    TouchDragInside-=HandleTouchUpInside;
                    TouchDragOutside-=HandleTouchUpInside;
                    TouchUpInside-=HandleTouchUpInside;
                    TouchUpOutside-=HandleTouchUpInside;
                }
            }

        public IControlDataBinding Binding
            {
                set
                {
                    // Write-only. Each non-null binding gets a subscription that moves value
                    // changes to the main thread and assigns them to Value.
                    binding = value;

                    if (value != null)
                        value.OnValueChanged += b => InvokeOnMainThread(() => Value = b);
                }
            }

        public object Value
            {
                set
                {
                    boundValue = value;
                    // A value that is not a UIImage passes null, which the override forwards to
                    // listeners and to UIKit, clearing the Normal image.
                    SetImage(value as UIImage, UIControlState.Normal);
                }
            }

        /// <summary>
        /// An object the button carries for its owner, e.g. a switch-styled button's on state.
        /// </summary>
        internal NSObject UserInfo { get; set; }

        /// <summary>
        /// The button is tapped (its TouchUpInside).
        /// </summary>
        internal event EventHandler Click
            {
                // Adds straight to TouchUpInside, apart from onClick and ClickType, so
                // RemoveAllClickEvents and DoUnwireEvents leave these handlers attached.
                add { TouchUpInside += value; }
                remove { TouchUpInside -= value; }
            }
    }
}
