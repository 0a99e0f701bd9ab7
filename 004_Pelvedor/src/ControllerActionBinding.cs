namespace Pelvedor
{
    /// <summary>
    /// The action a controller runs for a bound control; RefreshAfterCompletion names what is
    /// refreshed once it has run.
    /// </summary>
    internal class ControllerActionBinding
    {
        RefreshAfterCompletion refreshAfterCompletion = new RefreshAfterCompletion();

        internal RefreshAfterCompletion RefreshAfterCompletion
        {
            get { return refreshAfterCompletion; }
            set { refreshAfterCompletion = value ?? new RefreshAfterCompletion(); }
        }
    }
}
