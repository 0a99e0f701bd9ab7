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
    /// Calls the phone number the element holds.
    /// </summary>
    internal class CallPhoneNumber : Statement
    {
        readonly XElement xml;

        public CallPhoneNumber(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The number is the element's first child, or its number attribute; names in the data stand
            // for their values.
            var text = xml.Elements().FirstOrDefault()?.Value ?? (string)xml.Attribute("number");
            var number = Call.PhoneNumber(LogicValues.Text(LogicValues.Data.TryGetValue(text ?? "", out var v) ? v : text));
            if (number.Length == 0)
            {
                LogicEngine.ScriptError("CallPhoneNumber: no phone number");
                callback?.Invoke(false);
                return;
            }
            callback?.Invoke(UIApplication.SharedApplication.OpenUrl(new NSUrl("tel:" + number)));
        }
    }
}
