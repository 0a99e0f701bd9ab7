namespace Pelvedor
{
    /// <summary>
    /// The state of a shake as the app's background shows it: a shake being sent, and a shake
    /// whose answer has arrived.
    /// </summary>
    internal static class BaseApplicationBackground
    {
        internal static bool IsTriggeringShake { get; set; }

        internal static bool IsShakeCompleted { get; set; }
    }
}
