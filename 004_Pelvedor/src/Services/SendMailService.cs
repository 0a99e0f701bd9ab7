using System;

using MessageUI;

namespace Pelvedor.Services
{
    /// <summary>
    /// Sends mail through the device's mail composer; a device without a mail account can't.
    /// </summary>
    internal class SendMailService : ISendMailService
    {
        internal object Configuration { get; private set; }

        internal bool CanSendMail { get; private set; }

        public void Initialize(object configuration)
        {
            Configuration = configuration;
            CanSendMail = MFMailComposeViewController.CanSendMail;
        }
    }
}
