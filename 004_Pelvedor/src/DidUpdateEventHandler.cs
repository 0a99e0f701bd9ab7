namespace Pelvedor
{
    /// <summary>
    /// A Twitter data source finished an update; error is what the source passes along with it.
    /// </summary>
    internal delegate void DidUpdateEventHandler(ITwitterDataSource sender, object error);
}
