namespace Pelvedor
{
    /// <summary>
    /// The effect sibling screens are switched with.
    /// </summary>
    internal enum NavigationTransition
    {
        Budge,
        Fold,
        PageTurn,
        Swipe,
        Flip,
    }
}
