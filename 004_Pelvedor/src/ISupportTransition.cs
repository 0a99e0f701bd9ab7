namespace Pelvedor
{
    /// <summary>
    /// A screen that takes the transition it is shown with.
    /// </summary>
    interface ISupportTransition
    {
        ITransition TransitionObject { set; }
    }
}
