using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Goes back one screen.
    /// </summary>
    internal class GoBack : Statement
    {
        readonly XElement xml;

        public GoBack(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The GoBack statement is not written yet.");
        }
    }
}
