using System.Collections.Generic;

namespace Pelvedor.Services
{
    /// <summary>
    /// The runtime's own texts, by id ("/Core/Name").
    /// </summary>
    internal static class StringResources
    {
        internal const string OKButton = "/Core/OKButton";

        static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { OKButton, "OK" },
            { "/Core/NewsletterServiceMailchimp", "Mailchimp" },
        };

        /// <summary>
        /// The text of the id; an unknown id gives its last part.
        /// </summary>
        internal static string Get(string id)
        {
            string text;
            if(id == null)
                return string.Empty;
            if(texts.TryGetValue(id, out text))
                return text;
            return id.Substring(id.LastIndexOf('/') + 1);
        }
    }
}
