using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// The running app's configuration as its mails show it: the app's address, its maker, its
    /// client and copyright, and where error reports go. Each value is the app setting of the same
    /// name; a missing one is empty.
    /// </summary>
    class ContextConfig
    {
        readonly IDictionary<string, string> settings;

        internal ContextConfig(IDictionary<string, string> settings)
        {
            this.settings = settings ?? new Dictionary<string, string>();
            ErrorReport = new ErrorReportConfig(Setting("ErrorReportMailSubject"), Setting("ErrorReportRecipient"));
        }

        string Setting(string name)
        {
            string value;
            return settings.TryGetValue(name, out value) && value != null ? value : string.Empty;
        }

        internal string AppUrl { get { return Setting("AppUrl"); } }

        internal string DeveloperName { get { return Setting("DeveloperName"); } }

        internal string Client { get { return Setting("Client"); } }

        internal string CopyRights { get { return Setting("CopyRights"); } }

        internal ErrorReportConfig ErrorReport { get; private set; }
    }
}
