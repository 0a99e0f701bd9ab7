using System;
using System.Xml.Linq;

using Pelvedor.Logic;
using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    internal class AssignmentStatement : Statement
    {
        string value;
        Scripting.Statements.AssignmentStatement script;

        public AssignmentStatement(XElement xml)
            : base(xml)
        {
        }


        /// <summary>
        /// The script field is never assigned in the shown code, so this depends on it being set
        /// before Execute.
        /// </summary>
        public override void Execute(Scope scope, Action<object> callback)
        {
            var v = AMScriptEngine.ParseScript(script.Expression.Source);

            v.Execute(scope, (result) =>
            {
                callback(result);
            });
        }


        public string Value
        {
            set { this.value = value; }
        }
    }
}
