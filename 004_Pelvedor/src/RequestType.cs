namespace Pelvedor
{
    /// <summary>
    /// The HTTP method a NetworkRequest is sent with.
    /// </summary>
    internal enum RequestType
    {
        GET,
        POST
    }
}
