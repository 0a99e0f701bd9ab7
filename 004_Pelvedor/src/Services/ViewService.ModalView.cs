using System;

namespace Pelvedor.Services
{
    /// <summary>
    /// Values can be set from outside but only read within the struct.
    /// </summary>
    public struct ModalViewOptions
    {
        internal bool IsStylingEnabled { private get; set; }
        internal bool IsAnimated { private get; set; }
        internal EventHandler OnClose { private get; set; }
        internal ModalViewStyle ModalViewStyle { private get; set; }
        internal bool HideCloseButton { private get; set; }
    }
}
