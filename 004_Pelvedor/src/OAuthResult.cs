using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// What an OAuth 1 call answered: its HTTP status and the form-encoded values of its body.
    /// </summary>
    internal class OAuthResult
    {
        internal int StatusCode { get; set; }

        internal Dictionary<string, string> Results { get; } = new Dictionary<string, string>();
    }
}
