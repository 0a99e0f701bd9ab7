namespace Pelvedor
{
    /// <summary>
    /// A Twitter data source's update failed with exceptionObject while request ran.
    /// </summary>
    internal delegate void DidUpdateFailedEventHandler(ITwitterDataSource sender, object exceptionObject, IDataRequest request);
}
