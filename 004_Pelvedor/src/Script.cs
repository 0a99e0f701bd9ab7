namespace Pelvedor
{
    /// <summary>
    /// One script of a runtime descriptor: its file name, where it runs (e.g. BOOTLOADER) and the
    /// address it is downloaded from.
    /// </summary>
    internal class Script
    {
        public string Name { get; set; }

        public string RunLocation { get; set; }

        public string Source { get; set; }
    }
}
