namespace Pelvedor
{
    /// <summary>
    /// Signs an OAuth 1 request's signature base string for a consumer.
    /// </summary>
    internal abstract class Signer
    {
        protected Signer(string consumerKey)
        {
            ConsumerKey = consumerKey;
        }

        internal string ConsumerKey { get; }

        /// <summary>
        /// The oauth_signature_method the signature is made with.
        /// </summary>
        internal abstract string SignatureMethod { get; }

        internal abstract string Sign(string signatureBaseString, string tokenSecret);
    }
}
