namespace Pelvedor
{
    /// <summary>
    /// A place on a map: latitude and longitude in degrees and the title of its pin.
    /// </summary>
    internal class DWMapPoint
    {
        internal double Latitude { get; private set; }
        internal double Longitude { get; private set; }
        internal string Title { get; private set; }

        internal DWMapPoint(double latitude, double longitude, string title)
        {
            Latitude = latitude;
            Longitude = longitude;
            Title = title;
        }
    }
}
