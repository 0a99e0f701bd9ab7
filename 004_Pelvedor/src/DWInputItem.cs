using Pelvedor.DataModel;
using Foundation;
using System;
using UIKit;

namespace Pelvedor
{
    /// <summary>
    /// Carries the binding metadata for one form input field through IControlDataBinding.
    /// </summary>
    internal class DWInputItem : IControlDataBinding
    {
        #region IControlDataBinding

        public string Text { get; set; }
        public string Binding { get; set; }
        public string Control { get; set; }
        public bool IsRequired { get; set; }
        public Type Type { get; set; }
        public string Group { get; set; }

        object value;

        /// <summary>
        /// A new value is passed on to the OnValueChanged listeners.
        /// </summary>
        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                OnValueChanged?.Invoke(value);
            }
        }

        public bool Valid { get; set; } = true;
        public bool Required { get { return IsRequired; } set { IsRequired = value; } }
        public string DataType { get; set; }
        public WSInputParameter ParamBinding { get; set; }
        public DataBindingTemplate Template { get; set; }
        public DataBindingType BindingType { get { return DataBindingType.TwoWay; } }
        public string ControllerId { get { return Control; } }
        public ControllerActionBinding ControllerActionBinding { get { return null; } }
        public BindingData Data { get { return null; } }
        public bool isSignatureEmpty { get; set; }

        public event Action<object> OnValueChanged;

        /// <summary>
        /// A required field is valid only with a non-empty value; the result is kept in Valid.
        /// </summary>
        public bool Validate()
        {
            Valid = !Required || (value != null && !string.IsNullOrEmpty(value.ToString()));
            return Valid;
        }

        #endregion

        internal DWInputItem() { }

        /// <summary>
        /// The field definition is accepted but not read, so every property keeps its default.
        /// </summary>
        internal DWInputItem(AMDataField fieldDefinition)
        {
        }
        /// <summary>
        /// The value is passed on to the OnValueChanged listeners again.
        /// </summary>
        public void BindControl()
        {
            OnValueChanged?.Invoke(value);
        }

        public event EventHandler<ValidationChangedArgs> ValidationChanged;

        public string Path { get { return Binding; } }
    }
}
