namespace Pelvedor
{
    /// <summary>
    /// Fills a reusable table cell: CreateView builds the cell's views once, LayoutSubViews
    /// places them whenever the cell lays out.
    /// </summary>
    internal interface IViewHolder
    {
        void CreateView(DWViewHolderCell instance);

        void LayoutSubViews();
    }
}
