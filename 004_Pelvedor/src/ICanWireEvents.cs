namespace Pelvedor
{
    /// <summary>
    /// Hooks event handlers up again, the counterpart of ICanUnwireEvents.
    /// </summary>
    public interface ICanWireEvents
    {
        void DoWireEvents();
    }
}
