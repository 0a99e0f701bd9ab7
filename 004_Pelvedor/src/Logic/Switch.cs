using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Runs the case among the elements that matches.
    /// </summary>
    internal class Switch : Statement
    {
        readonly IEnumerable<XElement> cases;

        public Switch(IEnumerable<XElement> cases)
        {
            this.cases = cases;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            throw new NotImplementedException("The Switch statement is not written yet.");
        }
    }
}
