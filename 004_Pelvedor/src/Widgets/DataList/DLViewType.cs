namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// The kind of control a DataList view shows; ListExclusive and SplitScreen are list variants
    /// that have no toggle partner.
    /// </summary>
    internal enum DLViewType
    {
        List = 0,
        Map = 1,
        Calendar = 2,
        Graph = 3,
        CoverFlow = 4,
        JavaScript = 5,
        ListExclusive = 6,
        SplitScreen = 7
    }
}
