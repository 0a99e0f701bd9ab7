using System;

namespace Pelvedor.Controls
{
    /// <summary>
    /// An on/off control, native or styled, that reports when the user flips it.
    /// </summary>
    internal interface IDWSwitch
    {
        event EventHandler ValueChanged;
    }
}
