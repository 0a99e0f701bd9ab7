namespace Pelvedor
{
    /// <summary>
    /// A controller or view that restyles itself from the active theme.
    /// </summary>
    interface IApplyTheme
    {
        void ApplyTheme();
    }
}
