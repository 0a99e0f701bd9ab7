using System.Xml.Linq;

namespace Pelvedor.DataModel
{
    /// <summary>
    /// The text a locked page shows about its lock.
    /// </summary>
    internal sealed class ContentLockDescription
    {
        internal ContentLockDescription(string text)
        {
            InnerText = text ?? string.Empty;
            Text = new XText(InnerText);
        }

        internal string InnerText { get; private set; }

        internal XText Text { get; private set; }
    }
}
