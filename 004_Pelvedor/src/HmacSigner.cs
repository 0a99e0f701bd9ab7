using System;
using System.Security.Cryptography;
using System.Text;

namespace Pelvedor
{
    /// <summary>
    /// HMAC-SHA1 signer of OAuth 1 (RFC 5849 3.4.2): the key is the escaped consumer secret and
    /// token secret joined by '&amp;'.
    /// </summary>
    internal class HmacSigner : Signer
    {
        readonly string consumerSecret;

        internal HmacSigner(string consumerKey, string consumerSecret) : base(consumerKey)
        {
            this.consumerSecret = consumerSecret;
        }

        internal override string SignatureMethod => "HMAC-SHA1";

        internal override string Sign(string signatureBaseString, string tokenSecret)
        {
            var key = OAuthController.Escape(consumerSecret) + "&" + OAuthController.Escape(tokenSecret ?? "");
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(signatureBaseString)));
            }
        }
    }
}
