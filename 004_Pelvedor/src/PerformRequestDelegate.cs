namespace Pelvedor
{
    /// <summary>
    /// Fetches the data found at url.
    /// </summary>
    internal delegate TData PerformRequestDelegate<TData>(string url);
}
