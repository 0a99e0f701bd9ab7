using System;

namespace Pelvedor
{
    /// <summary>
    /// Tells a control that its binding's valid state was checked again.
    /// </summary>
    internal class ValidationChangedArgs : EventArgs
    {
        internal bool IsValid { get; }

        internal ValidationChangedArgs(bool isValid)
        {
            IsValid = isValid;
        }
    }
}
