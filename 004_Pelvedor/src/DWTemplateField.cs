using UIKit;
using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// A form field of a template: the view that holds an input control and the web service
    /// parameter it feeds, with its required flag.
    /// </summary>
    class DWTemplateField : UIView
    {
        internal WSInputParameter ParameterBinding { get; set; }

        internal bool IsRequired
        {
            get { return ParameterBinding != null ? ParameterBinding.IsRequired : isRequired; }
            set { isRequired = value; }
        }
        bool isRequired;
    }
}
