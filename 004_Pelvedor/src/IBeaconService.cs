namespace Pelvedor
{
    /// <summary>
    /// A list of beacons the app listens for, with the script its detections run.
    /// </summary>
    internal interface IBeaconService
    {
    }
}
