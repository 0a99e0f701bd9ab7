namespace Pelvedor
{
    /// <summary>
    /// The context the expressions of a built template are bound in: the template and the data
    /// item it was last bound to by DataBind.
    /// </summary>
    internal class LayoutBindingContext
    {
        public LayoutBindingContext(LayoutTemplate template)
        {
            Template = template;
        }

        public LayoutTemplate Template { get; private set; }

        /// <summary>
        /// The data item of the last DataBind; null before the first one.
        /// </summary>
        public object Data { get { return Template.CurrentData; } }
    }
}
