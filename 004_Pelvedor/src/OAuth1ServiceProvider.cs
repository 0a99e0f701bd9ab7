using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// The service provider of a web service that signs its calls with OAuth 1.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class OAuth1ServiceProvider : ServiceProvider
    {
        public OAuth1ServiceProvider(ServiceProvider serviceProvider)
            : base(serviceProvider)
        { }
    }
}
