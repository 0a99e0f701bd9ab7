using System;

namespace Pelvedor.Services
{
    /// <summary>
    /// Values can be set from outside but only read within the struct, except ModalViewStyle,
    /// which UIService reads to pick the transition.
    /// </summary>
    public struct ModalViewOptions
    {
        internal bool IsStylingEnabled { private get; set; }
        internal bool IsAnimated { private get; set; }
        internal EventHandler OnClose { private get; set; }
        internal ModalViewStyle ModalViewStyle { get; set; }
        internal bool HideCloseButton { private get; set; }
    }
}
