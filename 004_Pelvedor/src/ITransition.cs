namespace Pelvedor
{
    /// <summary>
    /// The animation used when a screen is pushed.
    /// </summary>
    interface ITransition
    {
    }
}
