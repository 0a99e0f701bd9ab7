namespace Pelvedor
{
    /// <summary>
    /// Where a bound control sits in a repeated layout: the layout definition, the record index,
    /// the cell position in the template and the key of the bound record.
    /// </summary>
    internal class DataBindingTemplate
    {
        internal LayoutDefinition Definition { get; private set; }
        internal int Index { get; private set; }
        internal int Position { get; private set; }
        internal string RecordBindingKey { get; private set; }

        internal DataBindingTemplate(LayoutDefinition definition, int index, int position, string recordBindingKey)
        {
            Definition = definition;
            Index = index;
            Position = position;
            RecordBindingKey = recordBindingKey;
        }
    }
}
