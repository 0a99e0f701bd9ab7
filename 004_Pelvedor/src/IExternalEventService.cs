namespace Pelvedor
{
    /// <summary>
    /// Starts and stops the app's feature providers with the application that runs.
    /// </summary>
    interface IExternalEventService
    {
        void Register(ApplicationInfo app);

        void Unregister();

        void Startup(ApplicationInfo startedApp);
    }
}
