namespace Pelvedor
{
    /// <summary>
    /// What a list context is connected to: the list it looks up rows for and that list's context
    /// on the page.
    /// </summary>
    internal class DataContextBinding
    {
        internal ListDataContext ConnectedFilter { get; set; }

        internal CMSList ConnectedList { get; set; }
    }
}
