namespace Pelvedor
{
    /// <summary>
    /// A filter bound to a value X: what a binding handler reads.
    /// </summary>
    internal class FilterBinding<TX>
    {
        internal IAMFilter Filter { get; set; }

        internal TX X { get; set; }
    }
}
