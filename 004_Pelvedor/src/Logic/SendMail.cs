using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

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
            throw new NotImplementedException("The SendMail statement is not written yet.");
        }
    }
}
