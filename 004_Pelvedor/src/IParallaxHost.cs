using System;

namespace Pelvedor
{
    /// <summary>
    /// A scrolling view that tells the parallax views on it to lay themselves out as it scrolls.
    /// </summary>
    interface IParallaxHost
    {
        event Action LayoutParallaxViews;
    }
}
