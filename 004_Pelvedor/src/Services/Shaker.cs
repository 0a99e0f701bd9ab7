namespace Pelvedor.Services
{
    /// <summary>
    /// The app's shaker service: registered with the services, else made on first use.
    /// </summary>
    internal static class Shaker
    {
        static IShakerService instance;

        internal static IShakerService Instance
        {
            get
            {
                if (instance == null)
                    instance = Pelvedor.IoC.ServiceLocator.Get<IShakerService>() ?? new ShakerService();
                return instance;
            }
        }
    }
}
