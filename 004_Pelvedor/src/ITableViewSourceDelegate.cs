namespace Pelvedor
{
    /// <summary>
    /// A table source told which item of a multi-column row was chosen.
    /// </summary>
    internal interface ITableViewSourceDelegate<T>
    {
        void CellSelected(nint section, nint index, T item);
    }
}
