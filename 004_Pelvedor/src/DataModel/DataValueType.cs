namespace Pelvedor.DataModel
{
    /// <summary>
    /// How a condition compares its value with a row's: as text or as a whole number.
    /// </summary>
    internal enum DataValueType
    {
        String,
        Int
    }
}
