/*
 * Wraps a DWTextView: Value and Text both set its text, and UpdateVisiblity shows or hides it from
 * the Visible flag.
 */
using Pelvedor.Controls;
using Foundation;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class TextViewProxy : ControlProxy
    {
        public TextViewProxy(object view)
            : base(view)
        {
        }

        public DWTextView TextView
        {
            get { return View as DWTextView; }
        }

        public override string Value
        {
            set {
                if (TextView == null)
                {
                    return;
                }

                TextView.Text = value;
            }
        }

        public string Text 
        {
            set {
                if (TextView == null) {
                    return;
                }
                TextView.Text = value;
            }
        }

        /// <summary>
        /// Same effect as the base version but through the typed view, so it does nothing when the
        /// view is not a DWTextView.
        /// </summary>
        public override void UpdateVisiblity()
        {
            if (TextView != null)
            {
                TextView.Hidden = !Visible;
            }
        }
    }
}
