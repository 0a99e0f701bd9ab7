using System;

namespace Pelvedor.CMSConnect.SoapAPI
{
    /// <summary>
    /// The result of a call that got no answer: the network failed.
    /// </summary>
    internal class NetworkingExceptionResult : WebserviceResult
    {
        internal Exception Exception { get; set; }
    }
}
