using Pelvedor.DataModel;

namespace Pelvedor
{
    /// <summary>
    /// The web services calls are relayed through; ServiceContext is null until one is set.
    /// </summary>
    internal class WebServiceRelays
    {
        internal AMWebservice ServiceContext { get; set; }
    }
}
