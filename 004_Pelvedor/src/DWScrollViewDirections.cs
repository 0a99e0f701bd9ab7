namespace Pelvedor
{
    /// <summary>
    /// The way a DWScrollView was last moved.
    /// </summary>
    enum DWScrollViewDirections
    {
        DWScrollViewDirectionNone,
        DWScrollViewDirectionLeft,
        DWScrollViewDirectionRight,
    }
}
