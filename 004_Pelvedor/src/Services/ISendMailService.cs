using System;

namespace Pelvedor.Services
{
    /// <summary>
    /// Sends mail from the app.
    /// </summary>
    internal interface ISendMailService
    {
        /// <summary>
        /// Prepares the service with its configuration; null takes the defaults.
        /// </summary>
        void Initialize(object configuration);
    }
}
