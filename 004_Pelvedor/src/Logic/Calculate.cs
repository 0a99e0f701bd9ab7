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
            // The result is kept in the data under the script element's name attribute, when it has one.
            var result = LogicValues.Evaluate(script);
            var name = (string)xml.Attribute("name");
            if (!string.IsNullOrEmpty(name))
                LogicValues.Data[name] = result;
            callback?.Invoke(result);
        }
    }
}
