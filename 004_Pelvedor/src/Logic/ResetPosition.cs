using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Resets the known position.
    /// </summary>
    internal class ResetPosition : Statement
    {
        readonly XElement xml;

        public ResetPosition(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The ResetPosition statement is not written yet.");
        }
    }
}
