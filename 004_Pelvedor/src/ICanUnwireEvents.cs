namespace Pelvedor
{
    /// <summary>
    /// Drops event handlers so the object no longer holds on to its subscribers.
    /// </summary>
    public interface ICanUnwireEvents
    {
        void DoUnwireEvents();
    }
}
