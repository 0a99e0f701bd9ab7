namespace Pelvedor
{
    /// <summary>
    /// An object that works for one application item, handed to it through ApplicationItem.
    /// </summary>
    interface ISupportsApplicationItem
    {
        ApplicationItem ApplicationItem { set; }
    }
}
