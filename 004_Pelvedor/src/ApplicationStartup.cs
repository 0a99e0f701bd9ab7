namespace Pelvedor
{
    /// <summary>
    /// The start of the application an item runs in: Instance is the running application's context.
    /// </summary>
    internal class ApplicationStartup
    {
        internal ApplicationContext Instance
        {
            get { return IoC.ServiceLocator.Get<ApplicationContext>(); }
        }
    }
}
