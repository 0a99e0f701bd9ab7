namespace Pelvedor
{
    /// <summary>
    /// The app-wide signals a context fires to its listeners.
    /// </summary>
    internal enum Signals
    {
        ApplicationDidEnterBackground,
        ApplicationDidEnterForeground,
        DidSubscribeToNewsletter,
        DidUnsubscribeFromNewsletter,
    }
}
