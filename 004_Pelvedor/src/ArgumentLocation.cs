namespace Pelvedor
{
    /// <summary>
    /// Where the arguments of a command came from.
    /// </summary>
    internal enum ArgumentLocation
    {
        None,
        /// <summary>
        /// A notification that arrived while the app was in the background, or that opened it.
        /// </summary>
        BackgroundMessage,
    }
}
