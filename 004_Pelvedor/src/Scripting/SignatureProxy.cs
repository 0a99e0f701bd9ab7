/*
 * Exposes the wrapped view as a DWSignature. Value keeps the base behavior and stores the string
 * without touching the view.
 */
using Pelvedor.Controls;
using Foundation;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class SignatureProxy : ControlProxy
    {
        public SignatureProxy(object view)
            : base(view)
        {
        }

        public DWSignature Signature
        {
            get { return View as DWSignature; }
        }
    }
}
