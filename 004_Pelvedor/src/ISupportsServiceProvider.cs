namespace Pelvedor
{
    /// <summary>
    /// An object that calls a service through a provider, handed to it through ServiceProvider.
    /// </summary>
    interface ISupportsServiceProvider
    {
        ServiceProvider ServiceProvider { set; }
    }
}
