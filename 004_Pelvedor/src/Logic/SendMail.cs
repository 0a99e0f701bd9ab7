using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using System.Linq;
using Foundation;
using MessageUI;
using UIKit;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Opens a mail to the recipient in the element's first child.
    /// </summary>
    internal class SendMail : Statement
    {
        readonly XElement xml;

        public SendMail(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // Children: the recipient first, then optional Subject and Body elements. Without a mail
            // account on the device the mail app is asked through a mailto: link.
            var to = xml.Elements().FirstOrDefault()?.Value?.Trim();
            var subject = xml.Elements().FirstOrDefault(e => e.Name.LocalName == "Subject")?.Value ?? "";
            var body = xml.Elements().FirstOrDefault(e => e.Name.LocalName == "Body")?.Value ?? "";
            if (MFMailComposeViewController.CanSendMail)
            {
                var composer = new MFMailComposeViewController();
                composer.SetToRecipients(new[] { to });
                composer.SetSubject(subject);
                composer.SetMessageBody(body, false);
                composer.Finished += (sender, e) =>
                {
                    composer.DismissViewController(true, null);
                    callback?.Invoke(e.Result == MFMailComposeResult.Sent);
                };
                var top = (UIViewController)ApplicationContext.Navigation ?? UIApplication.SharedApplication.KeyWindow?.RootViewController;
                top?.PresentViewController(composer, true, null);
                return;
            }
            var link = "mailto:" + (to ?? "").Replace(" ", "") + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + Uri.EscapeDataString(body);
            callback?.Invoke(UIApplication.SharedApplication.OpenUrl(new NSUrl(link)));
        }
    }
}
