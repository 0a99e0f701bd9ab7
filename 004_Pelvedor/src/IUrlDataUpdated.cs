namespace Pelvedor
{
    /// <summary>
    /// Told by a URL cache when the data under a key has been downloaded again.
    /// </summary>
    internal interface IUrlDataUpdated<TKey>
    {
        void UrlDataUpdated(TKey id);
    }
}
