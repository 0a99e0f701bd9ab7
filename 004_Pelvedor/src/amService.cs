namespace Pelvedor
{
    /// <summary>
    /// The services a content can be shared with.
    /// </summary>
    internal enum amService
    {
        Twitter,
        Facebook,
        Mail,
    }
}
