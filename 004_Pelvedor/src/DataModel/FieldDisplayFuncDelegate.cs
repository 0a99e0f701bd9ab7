namespace Pelvedor.DataModel
{
    /// <summary>
    /// Turns a stored field value into the text shown for it.
    /// </summary>
    internal delegate string FieldDisplayFuncDelegate(object value);
}
