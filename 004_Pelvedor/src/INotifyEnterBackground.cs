namespace Pelvedor
{
    /// <summary>
    /// A listener the app delegate tells when the app goes to the background and comes back.
    /// </summary>
    internal interface INotifyEnterBackground
    {
        void OnAppEnterBackground();

        void OnAppLeaveBackground();
    }
}
