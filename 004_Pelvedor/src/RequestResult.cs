namespace Pelvedor
{
    /// <summary>
    /// How a service provider's sign-in ended.
    /// </summary>
    internal enum RequestResult
    {
        Success,
        AlreadyAuthorized,
        NeedsAuthorization
    }
}
