namespace Pelvedor
{
    /// <summary>
    /// Values about the signed-in member that outlive a run.
    /// </summary>
    internal static class Persistent
    {
        /// <summary>
        /// The id of the member last signed in on this device, null when none was.
        /// </summary>
        internal static string MembershipID
        {
            get { return CacheProvider.DefaultCacheProvider.Get<string>(BootLoader.cacheKeyUserId); }
        }
    }
}
