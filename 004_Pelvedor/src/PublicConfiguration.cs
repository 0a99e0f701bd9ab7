namespace Pelvedor
{
    /// <summary>
    /// The configuration the runtime shares with every application, such as the relay web services.
    /// </summary>
    internal static class PublicConfiguration
    {
        internal static WebServiceRelays WebServiceRelays { get; } = new WebServiceRelays();
    }
}
