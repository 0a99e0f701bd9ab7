using System.Drawing;

namespace Pelvedor
{
    /// <summary>
    /// A control made from a layout template cell; Value is the bound data. DeclaredSize is the
    /// size the template gives it, or null when it declares none.
    /// </summary>
    interface ILayoutTemplateControl
    {
        object Value { set; }
        AMSize? DeclaredSize { get; }
    }
}
