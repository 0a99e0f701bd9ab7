using System.Linq;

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
                Join();
                return instance;
            }
        }

        /// <summary>
        /// The application the service was started for.
        /// </summary>
        static ApplicationInfo joined;

        /// <summary>
        /// Once for each application that runs with a Shake item: the service is prepared with that
        /// item, configured with the application's settings (ShakerServiceUrl,
        /// ShakerServiceTimeServer, ShakerServiceThreshold, DefaultProviderUrl) and started.
        /// </summary>
        static void Join()
        {
            var app = ContextService.Context.GetApplicationOrNull();
            if (app == null || app == joined || app.Items == null)
                return;
            var widget = app.Items.FirstOrDefault(item => item.Widget == "Shake");
            if (widget == null)
                return;
            joined = app;
            var settings = new PropertyBag();
            foreach (var setting in app.Settings)
                settings[setting.Key] = setting.Value;
            instance.Prepare(widget);
            instance.Configure(settings);
            instance.Startup();
        }
    }
}
