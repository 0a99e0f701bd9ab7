namespace Pelvedor
{
    /// <summary>
    /// Fixed values shared by the runtime.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Length of a control's fade in or fade out.
        /// </summary>
        internal const double fadeAnimationDurationInSeconds = 0.3;

        /// <summary>
        /// Length of a control's pulse, from invisible back to fully visible.
        /// </summary>
        internal const double pulseAnimationDurationInSeconds = 0.5;
    }
}
