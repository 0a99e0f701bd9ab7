using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Saves the data the element names.
    /// </summary>
    internal class Save : Statement
    {
        readonly XElement xml;

        public Save(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The Save statement is not written yet.");
        }
    }
}
