namespace Pelvedor
{
    /// <summary>
    /// How a background image is placed: pinned to the top, or as one of several views.
    /// </summary>
    enum BackgroundBehavior
    {
        Top,
        MultiView,
    }
}
