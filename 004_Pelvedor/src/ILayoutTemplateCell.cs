namespace Pelvedor
{
    /// <summary>
    /// A cell of a layout template; Position is its place in the template.
    /// </summary>
    interface ILayoutTemplateCell
    {
        int Position { get; }
    }
}
