namespace Pelvedor.DataModel
{
    /// <summary>
    /// Kinds of list fields: a plain value, or a link to rows of other lists.
    /// </summary>
    internal static class DataField
    {
        internal enum DataFieldType
        {
            Value,
            List
        }
    }
}
