/*
 * Holds a single edit button reference in a static field that any code in the assembly can set.
 */
using UIKit;

namespace Pelvedor
{
    internal static class DesignerHelper
    {
        internal static UIButton editButton;
    }
}
