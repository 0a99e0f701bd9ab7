namespace Pelvedor
{
    /// <summary>
    /// A screen that can show another application item in place, without being made again.
    /// </summary>
    interface IAMUpdateable
    {
        void UpdateFromApplicationItem(ApplicationItem newItem);
    }
}
