using Foundation;
using UIKit;
using ObjCRuntime;
using Pelvedor.DataModel;
using CoreGraphics;

namespace Pelvedor.Controls
{
	//The DatePicker
    internal partial class DWDateTimePicker : ILayoutTemplateControl, IInputControl //Implement som interfaces that handles the data of this view.
	{           
        private WSInputParameter parameterBinding;

		DWDateTimePickerMode mode;
        private bool isRequired;
        private string dataType;
        private IControlDataBinding binding;
        private object value;

        /// <summary>
        /// Changing the mode re-applies the stored value, so it is shown in the new mode.
        /// </summary>
        internal DWDateTimePickerMode Mode 
        { 
            set
            {
                this.mode = value;
                ResetInternal();
            }
        }

        public bool IsRequired
        {
            set
            {
                this.isRequired = value;
                this.ResetInternal();
            }
        }

        public string DataType
        {
            // Setting the data type alone does not refresh; it takes effect on the next
            // ResetInternal.
            set
            {
                this.dataType = value;
            }
        }

        public WSInputParameter ParameterBinding
        {
            set
            {
                this.parameterBinding = value;
                ResetInternal();
            }
        }

        public void Bind()
        {
            ResetInternal();
        }

        public void Reset()
        {
            // Reset clears the value before re-applying it, which leaves the picker without a
            // bound value.
            this.value = null;
            ResetInternal();
        }

        public IControlDataBinding Binding
        {
            set
            {
                // Unlike the other controls, the binding is stored without copying DataType or
                // ParameterBinding from it.
                this.binding = value;
                ResetInternal();
            }
        }

        public object Value
        {
            set
            {
                this.value = value;
                ResetInternal();
            }
        }

        // Constructor
        public DWDateTimePicker()
        {
        }

        public System.Drawing.AMSize? DeclaredSize { get; set; }

        /// <summary>
        /// The stored value goes to the binding as the mode takes it: a date in Date mode drops
        /// its time of day. Without a binding or a value nothing changes.
        /// </summary>
        private void ResetInternal()
        {
            if (this.binding == null || this.value == null)
                return;
            if (this.value is System.DateTime && this.mode == DWDateTimePickerMode.Date)
                this.binding.Value = ((System.DateTime)this.value).Date;
            else
                this.binding.Value = this.value;
        }

        object IInputControl.Value
        {
            get { return this.value; }
        }

        // The picker holds no native resources of its own.
        void IInputControl.Dispose()
        {
        }

        IControlDataBinding IInputControl.Binding { get { return binding; } }

        Scene IInputControl.Scene { get { return Scene.Of((object)this as UIKit.UIResponder); } }
	}
}
