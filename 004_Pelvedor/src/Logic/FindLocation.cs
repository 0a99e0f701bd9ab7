using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Finds the device's location.
    /// </summary>
    internal class FindLocation : Statement
    {
        readonly XElement xml;

        public FindLocation(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The FindLocation statement is not written yet.");
        }
    }
}
