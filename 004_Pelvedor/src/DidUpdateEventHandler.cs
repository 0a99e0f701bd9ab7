namespace Pelvedor
{
    /// <summary>
    /// A Twitter data source finished an update.
    /// </summary>
    internal delegate void DidUpdateEventHandler(ITwitterDataSource sender);
}
