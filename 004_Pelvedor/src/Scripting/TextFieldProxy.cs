/*
 * Wraps a UITextField for script code. Value and Text both set the field's text and PlaceHolder
 * sets its hint; each does nothing when the view is not a UITextField. Format and Type are only
 * stored here.
 */
using Foundation;
using UIKit;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class TextFieldProxy : ControlProxy
    {
        public TextFieldProxy(object view)
            : base(view)
        {
        }

        /// <summary>
        /// Format of the value shown, e.g. "{0} kg"; null or empty shows it as it is.
        /// </summary>
        public Pelvedor.Expressions.IExpression Format { get; set; }

        /// <summary>
        /// The kind of input, e.g. "Date".
        /// </summary>
        public string Type { get; set; }

        public UITextField TextField
        {
            get { return View as UITextField; }
        }

        /// <summary>
        /// Because Value writes to the field, ControlProxy.Refresh with no handlers puts the
        /// converted bound value straight into the field's text.
        /// </summary>
        public override string Value
        {
            set
            {
                if (TextField == null)
                {
                    return;
                }

                TextField.Text = value;
            }
        }

        /// <summary>
        /// Setting null or an empty string through this clears the hint shown in an empty field.
        /// </summary>
        public string PlaceHolder
        {
            set
            {
                if (TextField == null)
                {
                    return;
                }
                TextField.Placeholder = value;
            }
        }

        public string Text
        {
            set
            {
                if (TextField == null)
                {
                    return;
                }
                TextField.Text = value;
            }
        }
    }
}
