namespace Pelvedor
{
    /// <summary>
    /// A screen that takes changes of its application item while it is shown.
    /// </summary>
    interface ISupportsLiveUpdate
    {
        void PerformUpdate(ApplicationItem target, PropertyBag changes);
    }
}
