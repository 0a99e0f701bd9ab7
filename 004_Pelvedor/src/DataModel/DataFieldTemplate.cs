namespace Pelvedor.DataModel
{
    /// <summary>
    /// How a list field is shown and edited; Type tells a plain value from a link to other lists.
    /// </summary>
    internal class DataFieldTemplate
    {
        internal DataField.DataFieldType Type { get; set; }
    }
}
