using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Shows the actions that apply to the current screen.
    /// </summary>
    interface IAMActionDisplayer
    {
        void SetActiveActions(IEnumerable<AMAction> actions);
    }
}
