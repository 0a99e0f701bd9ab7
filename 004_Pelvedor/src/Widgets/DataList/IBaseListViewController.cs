namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// A screen that shows a list through one of its DataList controls.
    /// </summary>
    internal interface IBaseListViewController
    {
        /// <summary>
        /// The control that is shown now.
        /// </summary>
        DLControl CurrentView { get; }
    }
}
