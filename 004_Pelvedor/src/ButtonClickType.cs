namespace Pelvedor
{
    /// <summary>
    /// The touch that counts as a click on a DWButton.
    /// </summary>
    internal enum ButtonClickType
    {
        TouchDown,
        TouchUpInside
    }
}
