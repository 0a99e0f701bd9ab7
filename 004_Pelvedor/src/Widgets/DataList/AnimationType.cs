using System;

namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// How a chosen record's screen is shown.
    /// </summary>
    [Flags]
    internal enum AnimationType
    {
        None = 0,
        Push = 1,
        Modal = 2
    }
}
