using System.Xml.Linq;

namespace Pelvedor.Logic
{
    /// <summary>
    /// The XML namespace of the workflow (logic) files. Attributes in it hold parameter scripts.
    /// </summary>
    internal static class Xml
    {
        internal static readonly XNamespace Namespace = "urn:pelvedor:workflow";
    }
}
