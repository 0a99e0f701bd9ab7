/*
 * Two switch controls sit behind IDWSwitch. DWStylableSwitch is a button that keeps its on or off
 * state as an NSNumber in UserInfo, flips it on each tap and then raises ValueChanged. DWSwitch is
 * a UISwitch that exchanges its state with a data binding. User toggles are written to the binding
 * as a bool, or as 1 or 0 when DataType is "Int". Values given through Value are turned into On by
 * UpdateControl. Setting Binding copies DataType and ParameterBinding from a UIControlDataBinding.
 * ResetInternal then re-applies the stored value when it passes the Int minimum or Boolean check.
 */
using Pelvedor.DataModel;
using CoreGraphics;
using Foundation;
using System;
using UIKit;

namespace Pelvedor.Controls
{
    internal class DWStylableSwitch : DWButton, IDWSwitch
    {
        // Constructor
        public DWStylableSwitch() : base() { }

        // Constructor
        public DWStylableSwitch(CGRect rect) : base(rect) { }

        // Constructor
        public DWStylableSwitch(IntPtr ptr) : base(ptr) { }

        /// <summary>
        /// The state flips before the handlers run, so they read the new On value.
        /// </summary>
        protected override void HandleTouchUpInside(object sender, EventArgs e)
        {
            this.On = !this.On;

            // Copying the delegate first keeps a handler removed between the null check and the
            // call from causing a null invocation.
            EventHandler handler = this._valueChanged;
            if (handler != null) {
                handler.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Handlers are added through IDWSwitch.ValueChanged and called from HandleTouchUpInside.
        /// </summary>
        private event EventHandler _valueChanged;

        event EventHandler IDWSwitch.ValueChanged
        {
            add { _valueChanged += value; }
            remove { _valueChanged -= value; }
        }

        private void HandleValueChanged(object sender, EventArgs e)
        {
            EventHandler handler = this._valueChanged;
            if (handler != null) {
                handler.Invoke(sender, e);
            }
        }

        // Properties
        public new bool On
        {
            get {
                // A missing UserInfo, or one that is not an NSNumber, reads as off.
                NSNumber userData = this.UserInfo as NSNumber;
                return userData != null && userData.BoolValue;
            }
            set {
                NSObject newUserData = new NSNumber(value);
                this.UserInfo = newUserData;
                this.SetNeedsLayout();
            }
        }
    }

    internal class DWSwitch : UISwitch, IDWSwitch, ILayoutTemplateControl, IInputControl, IApplyTheme
    {
        private bool useOsStyling;
        private WSInputParameter parameterBinding;
        private IControlDataBinding binding;
        private object value;
        private bool isRequired;
        private string dataType;

        /// <summary>
        /// Only the setter is overridden; reading On uses UISwitch's getter.
        /// </summary>
        public override bool On
        {
            set { base.On = value; }
        }

        // Construtor
        public DWSwitch(Style style, bool useOSStyling)
		{    
			this.useOsStyling = useOSStyling;
            this.Setup(style);
		}

        public DWSwitch(CGRect rect) : base(rect) { Setup(); }

        public DWSwitch(IntPtr ptr) : base(ptr) { Setup(); }

        // Constructor
        public DWSwitch(IControlDataBinding dataBinding) : base() {
            Setup ();
            Binding = dataBinding;
        }

        // Constructor
        public DWSwitch(IControlDataBinding dataBinding, CGRect frame) : base (frame) {
            Setup ();
            Binding = dataBinding;
        }

        void Setup(Style style = null)
        {
            // UISwitch raises ValueChanged for user toggles, and the handler stores the new state
            // and forwards it to the binding.
            this.ValueChanged += HandleValueChanged;
        }

        private void HandleValueChanged(object sender, EventArgs e)
        {
            // The new state goes to the binding in its data type: an Int binding gets 1 or 0.
            this.value = this.dataType == "Int" ? (this.On ? 1 : 0) : this.On;
            // Without a binding, the new state is kept only in this.value.
            if (this.binding != null)
                this.binding.Value = this.value;
        }

        // Destructor
        protected override void Dispose (bool disposing)
        {
            // Detaches the handler added in Setup.
            this.ValueChanged -= HandleValueChanged;
            base.Dispose (disposing);
        }

        // MARK: - ILayoutTemplateControl

        public IControlDataBinding Binding
        {
            set { this.binding = value; this.UpdateControlFromBinding (); }
        }

        public object Value
        {
            set { this.value = value; this.UpdateControl (); }
        }
	
        public void UpdateControl ()
        {
            // An Int value is on when non-zero; a null value or any other that is not Boolean reads as off.
            Boolean value = this.value is int ? (int) this.value != 0 : this.value is Boolean && (Boolean) this.value;
            // Setting base.On in code does not raise ValueChanged, so applying a value does not
            // write back to the binding.
            base.On = value;
        }

        public bool IsRequired
        {
            set { this.isRequired = value; this.ResetInternal (); }
        }

        public string DataType
        {
            set { this.dataType = value; }
        }

        public WSInputParameter ParameterBinding
        {
            set { this.parameterBinding = value; this.ResetInternal (); }
        }

        public void Bind ()
        {
            this.ResetInternal ();
        }

        public void Reset ()
        {
            this.value = null;
            this.ResetInternal ();
        }

        private void UpdateControlFromBinding ()
        {
            // Nil binding
            if (this.binding == null) {
                this.ResetInternal ();
            } else {
                // Only a UIControlDataBinding supplies DataType and ParameterBinding; any other
                // binding leaves both unchanged.
                var dataBinding = this.binding as UIControlDataBinding;
                if (dataBinding != null)
                {
                    this.DataType = (dataBinding).DataType;
                    this.parameterBinding = (dataBinding).ParameterBinding;
                }
                this.ResetInternal ();
            }
        }

        private void ResetInternal ()
        {
            Object v = this.value;
            if (v != null)
            {
                // The Int branch needs a boxed int. After it runs, the stored value is a bool: a
                // stored 5 becomes true.
                if (this.dataType == "Int" && v is int)
                {
                    int intValue = (int)v;
                    // Example: with MinValue 1, a stored 0 is not applied and the switch keeps its
                    // current state.
                    if (this.parameterBinding == null || intValue >= this.parameterBinding.MinValue) 
                    {
                        Value = intValue != 0;
                    }
                }
                else if (this.dataType == "Boolean")
                {
                    // The Boolean branch expects a boxed bool; a value of another type makes the
                    // cast throw.
                    bool boolValue = (bool)v;
                    // With a parameter binding set, only false is re-applied; a stored true leaves
                    // the switch as it is.
                    if (this.parameterBinding == null || boolValue == false)
                    {
                        Value = (bool)v;
                    }
                }
            }
        }

        public void ApplyTheme()
        {
            if (this.useOsStyling) {
                // The theme color is applied only with OS styling; otherwise the switch keeps its
                // default colors.
                this.OnTintColor = DWApp.AppTheme.SwitchOnColor;
            }
        }

        event EventHandler IDWSwitch.ValueChanged
        {
            // The interface event forwards to UISwitch's own ValueChanged.
            add { this.ValueChanged += value; }
            remove { this.ValueChanged -= value; }
        }

        public System.Drawing.AMSize? DeclaredSize { get; set; }

        /// <summary>
        /// Marks the switch valid or not with its border.
        /// </summary>
        internal void SetValidation(bool valid, string message)
        {
            // An invalid state shows a one-point red border; a valid state removes it.
            Layer.BorderColor = valid ? null : UIColor.Red.CGColor;
            Layer.BorderWidth = valid ? 0 : 1;
        }

        object IInputControl.Value
        {
            // Returns the live On state, so the value is a bool even when DataType is "Int".
            get { return On; }
        }

        IControlDataBinding IInputControl.Binding { get { return binding; } }

        Scene IInputControl.Scene { get { return Scene.Of(this); } }
    }
}
