using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Calculates the script in the element's text.
    /// </summary>
    internal class Calculate : Statement
    {
        readonly XElement xml;
        readonly string script;

        public Calculate(XElement xml, string script)
            : base(xml)
        {
            this.xml = xml;
            this.script = script;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The Calculate statement is not written yet.");
        }
    }
}
