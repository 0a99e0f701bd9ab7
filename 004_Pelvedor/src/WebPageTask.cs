namespace Pelvedor
{
    /// <summary>
    /// What the web pages of the app show now: whether any web page is open, and whether the
    /// attendee board page is.
    /// </summary>
    internal static class WebPageTask
    {
        internal static bool IsAnyoneWebpageOpen { get; set; }

        internal static bool IsBoardPageOpen { get; set; }
    }
}
