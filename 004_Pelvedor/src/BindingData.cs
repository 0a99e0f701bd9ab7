namespace Pelvedor
{
    /// <summary>
    /// The data behind a control binding: OrgValue is the value the control started with (or was
    /// reset to), so a control whose Value equals it counts as unchanged.
    /// </summary>
    internal class BindingData
    {
        internal object OrgValue { get; set; }
        internal object Value { get; set; }
    }
}
