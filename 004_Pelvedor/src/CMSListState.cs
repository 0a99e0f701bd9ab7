namespace Pelvedor
{
    /// <summary>
    /// How far a CMS list's content is loaded.
    /// </summary>
    internal enum CMSListState
    {
        NotLoaded,
        Loading,
        Loaded,
        Failed,
    }
}
