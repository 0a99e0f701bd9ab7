namespace Pelvedor
{
    /// <summary>
    /// Where a list takes its rows from: ModelPath names the data model (table path) behind it.
    /// </summary>
    internal class ListDataBinding
    {
        internal string ModelPath { get; set; }
    }
}
