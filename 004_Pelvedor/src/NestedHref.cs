using Foundation;

namespace Pelvedor
{
    /// <summary>
    /// An element that carries its address in an href attribute, such as itunes:image.
    /// </summary>
    [System.Serializable]
    [Preserve(AllMembers = true)]
    public class NestedHref
    {
        [System.Xml.Serialization.XmlAttributeAttribute("href")]
        public string Href { get; set; }
    }
}
