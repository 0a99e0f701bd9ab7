using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using System.Linq;
using Foundation;
using UIKit;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Opens a text message to the recipient in the element's first child.
    /// </summary>
    internal class SendSMS : Statement
    {
        readonly XElement xml;

        public SendSMS(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // Children: the recipient first, then an optional Body element; the messages app is asked
            // through an sms: link.
            var to = xml.Elements().FirstOrDefault()?.Value?.Trim();
            var body = xml.Elements().FirstOrDefault(e => e.Name.LocalName == "Body")?.Value;
            var link = "sms:" + (to ?? "").Replace(" ", "") + (string.IsNullOrEmpty(body) ? "" : "&body=" + Uri.EscapeDataString(body));
            callback?.Invoke(UIApplication.SharedApplication.OpenUrl(new NSUrl(link)));
        }
    }
}
