using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// A form control whose value feeds a web service input parameter.
    /// </summary>
    interface IInputControl
    {
        bool IsRequired { set; }
        string DataType { set; }
        WSInputParameter ParameterBinding { set; }
        void Bind();
        void Reset();

        /// <summary>
        /// What the control holds now (its text, image or value).
        /// </summary>
        object Value { get; }

        void Dispose();

        /// <summary>
        /// The binding the control reports its value through; null for a control without one.
        /// </summary>
        IControlDataBinding Binding { get; }

        /// <summary>
        /// The screen the control is shown on; null while it is on none.
        /// </summary>
        Scene Scene { get; }
    }
}
