namespace Pelvedor
{
    /// <summary>
    /// The controllers the view controller provider hands out: the app's root content and the
    /// container its child screens open in.
    /// </summary>
    internal enum ViewControllerType
    {
        Root,
        Children,
    }
}
