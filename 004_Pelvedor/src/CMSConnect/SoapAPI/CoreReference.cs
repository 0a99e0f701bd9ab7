namespace Pelvedor.CMSConnect.SoapAPI
{
    /// <summary>
    /// Keys shared by the app and the notifications it schedules.
    /// </summary>
    internal static class CoreReference
    {
        /// <summary>
        /// The key under which a local notification's UserInfo carries the notification's id.
        /// </summary>
        internal const string UserInfoKey = "PelvedorNotificationId";
    }
}
