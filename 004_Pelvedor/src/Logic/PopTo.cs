using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Pops the navigation stack back to the screen the element names.
    /// </summary>
    internal class PopTo : Statement
    {
        readonly XElement xml;

        public PopTo(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The PopTo statement is not written yet.");
        }
    }
}
