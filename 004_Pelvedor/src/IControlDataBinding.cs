using System;
using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// Receives the value a layout control shows, and carries what the form controls need to
    /// validate and report it: the valid state, the required flag, the data type, the bound web
    /// service parameter and the template position. OnValueChanged tells the control of a new value.
    /// </summary>
    interface IControlDataBinding
    {
        object Value { get; set; }
        bool Valid { get; set; }
        bool Required { get; set; }
        string DataType { get; set; }
        WSInputParameter ParamBinding { get; set; }
        DataBindingTemplate Template { get; set; }
        DataBindingType BindingType { get; }
        string ControllerId { get; }
        ControllerActionBinding ControllerActionBinding { get; }
        BindingData Data { get; }
        bool isSignatureEmpty { get; set; }
        bool Validate();
        event Action<object> OnValueChanged;

        /// <summary>
        /// Shows the binding's value in its control.
        /// </summary>
        void BindControl();

        event EventHandler<ValidationChangedArgs> ValidationChanged;

        /// <summary>
        /// The name of the value the control is bound to.
        /// </summary>
        string Path { get; }
    }
}
