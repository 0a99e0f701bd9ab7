namespace Pelvedor.Services
{
    /// <summary>
    /// Codes of the errors a share sheet ends with.
    /// </summary>
    internal enum ErrorCode
    {
        Unknown = 0,
        /// <summary>
        /// The user closed the sheet (NSUserCancelledError).
        /// </summary>
        UserDismissed = 3072,
    }
}
