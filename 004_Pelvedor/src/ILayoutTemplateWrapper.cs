namespace Pelvedor
{
    /// <summary>
    /// A view that wraps the cells of one repeated layout; Template tells which record it shows.
    /// </summary>
    interface ILayoutTemplateWrapper
    {
        DataBindingTemplate Template { get; }
    }
}
