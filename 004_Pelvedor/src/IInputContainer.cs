using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// A view, e.g. a table cell, that holds the text fields of one form row.
    /// </summary>
    interface IInputContainer
    {
        List<DWTextField> InputControls { get; }
    }
}
