namespace Pelvedor
{
    /// <summary>
    /// How a page is shown: in the app's structure, or presented modally over it.
    /// </summary>
    internal enum PageType
    {
        Normal,
        Modal,
    }
}
