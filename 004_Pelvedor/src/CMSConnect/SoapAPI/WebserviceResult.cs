namespace Pelvedor.CMSConnect.SoapAPI
{
    /// <summary>
    /// The answer of an external web service call: its HTTP status code and body.
    /// </summary>
    internal class WebserviceResult
    {
        internal int ResultCode { get; set; }

        internal string Content { get; set; }
    }
}
