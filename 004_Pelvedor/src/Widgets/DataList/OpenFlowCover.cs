namespace Pelvedor.Widgets.DataList
{
    /// <summary>
    /// One cover of a cover flow (OpenFlowView.GetCoverAt): the name its image is known by and
    /// whether its image has been set.
    /// </summary>
    internal class OpenFlowCover
    {
        internal string ImageName { get; set; }

        internal bool IsLoaded { get; set; }
    }
}
