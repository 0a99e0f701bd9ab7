namespace Pelvedor
{
    /// <summary>
    /// One call of the Twitter API: the address made of the API's base and the request, and the
    /// authorization that goes with it.
    /// </summary>
    internal class OAuthMan
    {
        internal OAuthMan(string oauth, string request)
        {
            AuthorizationHeader = oauth;
            compositeURLString = LaunchHelper.TwitterUrl + "/1.1" + request;
        }

        /// <summary>
        /// The value of the call's Authorization header ("Bearer ..." or "OAuth ...").
        /// </summary>
        internal string AuthorizationHeader { get; private set; }

        internal string compositeURLString { get; private set; }
    }
}
