namespace Pelvedor
{
    /// <summary>
    /// The services an application brings along: the extension events its logic splices in.
    /// </summary>
    internal class ApplicationServices
    {
        /// <summary>
        /// Extra &lt;Event&gt; elements, as raw XML; null when the application has none.
        /// </summary>
        internal string ExtensionsRaw { get; set; }
    }
}
