namespace Pelvedor
{
    /// <summary>
    /// A key or secret of an OAuth 1 consumer or token.
    /// </summary>
    internal class OAuthToken
    {
        internal OAuthToken(string token)
        {
            Token = token;
        }

        internal string Token { get; }
    }
}
