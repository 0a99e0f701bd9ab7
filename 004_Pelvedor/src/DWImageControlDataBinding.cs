using System;
using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// The binding an image picker makes for itself when it has none: the value, required flag and
    /// valid state are those of the bound input parameter and its mapping.
    /// </summary>
    internal class DWImageControlDataBinding : IControlDataBinding
    {
        readonly DWImagePicker control;

        /// <summary>
        /// Becomes the picker's binding and shows the parameter's value in it.
        /// </summary>
        internal DWImageControlDataBinding(DWImagePicker control, WSInputParameter parameter)
        {
            this.control = control;
            ParamBinding = parameter;
            control.Binding = this;
            BindControl();
        }

        public object Value
        {
            get { return ParamBinding?.Value; }
            set
            {
                if (ParamBinding != null)
                    ParamBinding.Value = value;
                OnValueChanged?.Invoke(value);
            }
        }

        public bool Valid { get; set; } = true;

        public bool Required
        {
            get { return ParamBinding?.Mapping != null && ParamBinding.Mapping.Required; }
            set
            {
                if (ParamBinding?.Mapping != null)
                    ParamBinding.Mapping.Required = value;
            }
        }

        public string DataType { get; set; }
        public WSInputParameter ParamBinding { get; set; }
        public DataBindingTemplate Template { get; set; }
        public DataBindingType BindingType { get { return DataBindingType.TwoWay; } }
        public string ControllerId { get { return null; } }
        public ControllerActionBinding ControllerActionBinding { get { return null; } }
        public BindingData Data { get { return null; } }
        public bool isSignatureEmpty { get; set; }
        public string Path { get { return ParamBinding?.Name; } }

        public event Action<object> OnValueChanged;
        public event EventHandler<ValidationChangedArgs> ValidationChanged;

        /// <summary>
        /// Checks the parameter again and tells the control.
        /// </summary>
        public bool Validate()
        {
            Valid = ParamBinding == null || ParamBinding.IsValid();
            ValidationChanged?.Invoke(this, new ValidationChangedArgs(Valid));
            return Valid;
        }

        public void BindControl()
        {
            control.Value = ParamBinding?.Value;
        }
    }
}
