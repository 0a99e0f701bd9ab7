namespace Pelvedor
{
    /// <summary>
    /// How a background image is placed: pinned to the top, as one of several views, or moved
    /// with the device's gyroscope.
    /// </summary>
    enum BackgroundBehavior
    {
        Top,
        MultiView,
        GyroScope,
    }
}
