using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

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
            throw new NotImplementedException("The CallPhoneNumber statement is not written yet.");
        }
    }
}
