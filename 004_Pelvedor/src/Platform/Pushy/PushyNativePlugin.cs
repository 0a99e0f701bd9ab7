namespace Pelvedor.Platform.Pushy
{
    /// <summary>
    /// Keys of the push messages the CMS server sends.
    /// </summary>
    internal static class PushyNativePlugin
    {
        /// <summary>
        /// The key of the dictionary that carries the message's data (the alert and the content id).
        /// </summary>
        internal const string DataPayloadKey = "data";
    }
}
