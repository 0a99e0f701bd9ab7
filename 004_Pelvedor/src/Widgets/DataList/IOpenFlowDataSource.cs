namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// Supplies a cover flow with the image of a position when it comes into view.
    /// </summary>
    internal interface IOpenFlowDataSource
    {
        void RequestImage(OpenFlowView view, int index);
    }
}
