using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
    /// <summary>
    /// Reads and saves the data of the applications' items kept in the applications' settings.
    /// </summary>
    internal static class CMSHelper
    {
        /// <summary>
        /// Gives the authorization parameters of the item with the given id in the application the
        /// values the configuration holds under their names.
        /// </summary>
        internal static void ReadAppData(Guid itemId, ApplicationInfo application, Dictionary<string, string> configuration)
        {
            var item = application?.Items?.FirstOrDefault(i => i.Id == itemId);
            if (item == null || configuration == null)
            {
                return;
            }
            foreach (var parameter in item.ListAuthorizationParameter)
            {
                string value;
                if (parameter.Name != null && configuration.TryGetValue(parameter.Name, out value))
                {
                    parameter.ParameterValue = value;
                }
            }
        }

        /// <summary>
        /// Saves the setting in the settings of the installed application with the given app id.
        /// </summary>
        internal static void SaveSetting(string key, string appId, string value)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            var service = IoC.ServiceLocator.Get<Services.IApplicationService>();
            var application = ApplicationInfo.Current?.AppId == appId ? ApplicationInfo.Current :
                service?.InstalledApplications?.Values.FirstOrDefault(a => a.AppId == appId);
            var settings = application?.Settings;
            if (settings == null)
            {
                return;
            }
            lock (settings)
            {
                settings[key] = value;
            }
        }
    }
}
