using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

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
            throw new NotImplementedException("The SendSMS statement is not written yet.");
        }
    }
}
