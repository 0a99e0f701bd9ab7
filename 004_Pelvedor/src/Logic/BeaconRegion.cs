namespace Pelvedor.Logic
{
    /// <summary>
    /// The beacon a sub-event listens for: its UUID and major and minor numbers.
    /// </summary>
    internal class BeaconRegion
    {
        internal string UUID;
        internal int major;
        internal int minor;
    }
}
