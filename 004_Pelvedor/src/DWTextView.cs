/*
 * Provides a layout text view with data binding, and a delegate that caps the text length. The
 * delegate trims the text to its maximum on every change and when editing starts or ends. The view
 * passes its maximum length to the delegate and clears it in Reset, but only when its Delegate is
 * a DWTextViewDelegate. Values go into the binding when one is set, otherwise into a local field,
 * and UpdateControlFromBinding then copies them into Text and refreshes the valid state. Bind
 * links the binding either to a parameter or to the template of an enclosing layout-template
 * wrapper.
 */
using System;
using System.Linq;
using UIKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using System.Drawing;


namespace Pelvedor
{
    public class DWTextViewDelegate : UITextViewDelegate
    {
        public Action OnReturnDiscarted;
        public bool AcceptReturns;

        /// <summary>
        /// 0 means no limit; this is the constructor's value.
        /// </summary>
        public int MaxCharacters
        {
            set { iMax = value; }
        }

        int iMax;
        public DWTextViewDelegate()
        {
            AcceptReturns = false;
            iMax = 0;
        }

        /// <summary>
        /// Trims to the limit, so a limit of 5 turns "abcdefg" into "abcde". Text already at
        /// exactly the limit is reassigned unchanged.
        /// </summary>
        public override void Changed(UITextView textView)
        {
            if (iMax == 0)
            {
                return;
            }

            if (textView.Text.Length >= iMax)
            {
                textView.Text = textView.Text.Substring(0, iMax);
            }
        }

        /// <summary>
        /// Applies the cap again when editing ends, which catches text that was set in code.
        /// </summary>
        public override void EditingEnded(UITextView textView)
        {
            this.Changed(textView);
        }

        public override void EditingStarted(UITextView textView)
        {
            this.Changed(textView);
        }
    }
    class DWTextView : UITextView, IDWLayout, ILayoutTemplateControl, IInputControl
    {
        Pelvedor.DataModel.WSInputParameter parameterBinding;
        public int MaxCharacters
        {
            set
            {
                // Without a DWTextViewDelegate, the value is dropped.
                var textDelegate = Delegate as DWTextViewDelegate;
                if (textDelegate != null)
                {
                    textDelegate.MaxCharacters = value;
                }
            }
        }
        bool isEditable;
        bool disableRelayout;
        /// <summary>
        /// While set, it also stops UpdateControlFromBinding from copying values into Text.
        /// </summary>
        internal bool DisableRelayout { set { disableRelayout = value; } }
        IControlDataBinding binding;
        object textValue;
        string dataType;

        /// <summary>
        /// Every frame change queues a relayout unless disableRelayout is set; the Height setter
        /// also goes through here.
        /// </summary>
        public override CGRect Frame
        {
            set
            {
                base.Frame = value;
                if (disableRelayout == false)
                {
                    this.RelayoutContents();
                }
            }
        }

        public DWLayoutParam Layout
        {
            get
            {
                return layout;
            }
            // The value passed in is not stored; setting Layout only applies the text-box font
            // and relayouts.
            set
            {
                base.Font = UIFont.SystemFontOfSize(UIFont.SystemFontSize);
                this.RelayoutContents();
            }
        }
        DWLayoutParam layout;

        public AMSize? DeclaredSize { get; set; }

        /// <summary>
        /// Lays the text out again on the next layout pass.
        /// </summary>
        void RelayoutContents()
        {
            SetNeedsLayout();
            SetNeedsDisplay();
        }

        [Obsolete("Please use the changed event instead.")]
        public event Action<string> ValueChanged;

        /// <summary>
        /// Starts with a 10 by 10 frame; layout resizes it later.
        /// </summary>
        public DWTextView() : base(new CGRect(0, 0, 10, 10))
        {
            InitAppStyling();
        }

        public DWTextView(CGRect rect) : base(rect)
        {
            InitAppStyling();
        }

        /// <summary>
        /// Uses the base default constructor, so the frame starts empty.
        /// </summary>
        public DWTextView(IControlDataBinding dataBinding)
        {
            binding = dataBinding;
            InitAppStyling();
        }

        /// <summary>
        /// Used when the native object already exists and is being wrapped.
        /// </summary>
        public DWTextView(IntPtr ptr) : base (ptr)
        {
            InitAppStyling();
        }

        void InitAppStyling()
        {
            SetIndicatorColor(DWTheme.ColorForImage(Superview as DWImageView, false));
            // The theme's contrast colour becomes the tint, which colours the cursor and
            // selection.
            this.TintColor = DWTheme.ContrastColor;
        }

        void Initialize()
        {
            // A DWTextViewDelegate is needed here for MaxCharacters and Reset to take effect.
            // Dispose removes the OnChanged handler that this method adds.
            this.Delegate = new DWTextViewDelegate(); //otherwise, event EditingDidEnd will not work when view is right after the editing finished
            Changed += OnChanged;
        }

        void OnChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clears the delegate's return callback and resets the cap to no limit.
        /// </summary>
        public void Reset()
        {
            var textDelegate = Delegate as DWTextViewDelegate;
            if (textDelegate != null)
            {
                textDelegate.OnReturnDiscarted = null;
                textDelegate.MaxCharacters = 0;
            }
        }

        [BackwardsCompatibility("6.0", "7.0")]
        public void SetIndicatorColor(UIColor color)
        {
        }

        /// <summary>
        /// The change check compares with isEditable, which starts false. The first false
        /// assignment therefore changes nothing and leaves base.Editable as it was.
        /// </summary>
        public override bool Editable
        {
            set
            {
                // State only changes when the value differs from the stored one.
                var isEditableChanged = isEditable != value;
                isEditable = value;
                if (isEditableChanged)
                {
                    if (value == true)
                    {
                        base.Editable = true;
                        BackgroundColor = null;
                    }
                    else
                    {
                        base.Editable = false;
                        // Read-only fields take the clear label background; editable fields clear
                        // it back to null.
                        BackgroundColor = UIColor.Clear;
                    }
                }
            }
        }
        
        /// <summary>
        /// A null Text reaches listeners as an empty string.
        /// </summary>
        void HandleValueChanged(object sender, EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(Text ?? "");
            }
        }

        private void UpdateControlValidState(bool controlIsValid)
        {
        }

        /// <summary>
        /// The binding's value takes priority over the local field. A non-string value shows as
        /// null text because of the "as string" cast.
        /// </summary>
        private void UpdateControlFromBinding()
        {
            if (disableRelayout)
            {
                return;
            }

            // The pool releases native objects made during the update as soon as it ends.
            using (var pool = new NSAutoreleasePool())
            {
                // Update the display value and valid state of the control.
                object value = null;

                if (this.binding != null)
                {
                    value = this.binding.Value;
                }
                else
                {
                    value = this.textValue;
                }

                Text = value as string;

                // Update the valid state.
                if (this.binding != null)
                {
                    // Validates only when a binding exists; a local-field value is never checked.
                    UpdateControlValidState(this.binding.Validate());
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            Changed -= OnChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the binding to the data source.
        /// </summary>
        public IControlDataBinding Binding
        {
            // A new binding refreshes the shown text right away.
            set
            {
                this.binding = value;

                UpdateControlFromBinding();

                this.RelayoutContents();
            }
        }

        /// <summary>
        /// Sets the value being held by the control.
        /// </summary>
        public object Value
        {
            // With a binding, the value goes through it, so what shows afterwards is whatever the
            // binding then returns.
            set
            {
                if (this.binding != null)
                {
                    this.binding.Value = value;
                }
                else
                {
                    this.textValue = value;
                }

                UpdateControlFromBinding();
            }
        }

        public bool IsRequired
        {
            // Without a binding, the value is ignored.
            set
            {
                if (this.binding != null)
                {
                    this.binding.Required = value;
                }
            }
        }

        public string DataType
        {
            set
            {
                // Ignored without a binding, and a null data type is never passed on.
                if (this.binding != null && value != null)
                {
                    this.binding.DataType = value;
                }
            }
        }

        public Pelvedor.DataModel.WSInputParameter ParameterBinding
        {
            set
            {
                // Kept even without a binding, so Bind can apply it later.
                parameterBinding = value;
                if (parameterBinding != null && this.binding != null)
                {
                    this.binding.ParamBinding = parameterBinding;
                }
            }
        }

        /// <summary>
        /// Does nothing without a binding. A parameter binding takes priority and ends the method.
        /// Otherwise the template is taken only when the parent is a layout-template cell whose own
        /// parent is a wrapper. It combines the wrapper template's definition, index and record key
        /// with the cell's position.
        /// </summary>
        public void Bind()
        {
            if (this.binding != null)
            {
                if (this.parameterBinding != null)
                {
                    this.binding.ParamBinding = parameterBinding;
                    return;
                }

                // First try to bind using a wrapped LayoutTemplate.
                if (this.Superview is ILayoutTemplateCell)
                {
                    if (this.Superview.Superview is ILayoutTemplateWrapper)
                    {
                        var template = ((ILayoutTemplateWrapper)this.Superview.Superview).Template;
                        this.binding.Template = new DataBindingTemplate(template.Definition, template.Index, (this.Superview as ILayoutTemplateCell).Position, template.RecordBindingKey);
                    }
                }
            }
        }

        /// <summary>
        /// Through IInputControl, Value returns the displayed text, not the bound value.
        /// </summary>
        object IInputControl.Value
        {
            get { return Text; }
        }

        public DWTextView(string text) : this()
        {
            Text = text;
        }

        /// <summary>
        /// The horizontal alignment of the text.
        /// </summary>
        internal UIControlContentHorizontalAlignment Alignment
        {
            set
            {
                // Center maps to Center and Right to Right; every other value, such as Left or
                // Fill, gives Left.
                TextAlignment = value == UIControlContentHorizontalAlignment.Center ? UITextAlignment.Center
                              : value == UIControlContentHorizontalAlignment.Right ? UITextAlignment.Right
                              : UITextAlignment.Left;
            }
        }

        /// <summary>
        /// The most lines shown; 0 is no limit.
        /// </summary>
        internal int Lines { get; set; }

        internal UILineBreakMode LineBreakMode { get; set; }

        /// <summary>
        /// The space between the text and the view's edges.
        /// </summary>
        internal UIEdgeInsets ContentEdgeInsets
        {
            get { return TextContainerInset; }
            set { TextContainerInset = value; }
        }

        /// <summary>
        /// Takes the text style of the app's theme: its text colour.
        /// </summary>
        internal void UpdateStyleProperties()
        {
            TextColor = DWTheme.ContrastColor;
        }

        IControlDataBinding IInputControl.Binding { get { return binding; } }

        /// <summary>
        /// The cast through object lets the view be passed as a UIResponder to Scene.Of.
        /// </summary>
        Scene IInputControl.Scene { get { return Scene.Of((object)this as UIKit.UIResponder); } }
    
        /// <summary>
        /// Asked when the user presses Return: false keeps the newline out of the text; unset, the
        /// newline is typed.
        /// </summary>
        internal Func<DWTextView, bool> ShouldReturn { get; set; }

        internal nfloat Height
        {
            get { return Frame.Height; }
            // Changes only the height and keeps the origin and width; it goes through the Frame
            // setter, so a relayout follows unless disabled.
            set { Frame = new CGRect(Frame.X, Frame.Y, Frame.Width, value); }
        }
    }
}
