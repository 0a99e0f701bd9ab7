namespace Pelvedor.Properties
{
    /// <summary>
    /// The runtime's own messages (format strings).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// {0}: the newsletter provider.
        /// </summary>
        internal const string NewsletterServiceArgumentMissing = "The newsletter provider {0} needs an API key and a list id; the subscription is skipped.";
    }
}
