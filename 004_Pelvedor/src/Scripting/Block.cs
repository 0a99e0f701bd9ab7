namespace Pelvedor.Scripting
{
    /// <summary>
    /// The block of logic a scope runs for: the event of a screen.
    /// </summary>
    internal class Block
    {
        /// <summary>
        /// The proxy of the screen the block runs on (a ScreenProxy); null when it runs for no screen.
        /// </summary>
        internal object ViewController { get; set; }
    }
}
