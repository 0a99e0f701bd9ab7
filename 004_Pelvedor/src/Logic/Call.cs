using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using System.Linq;
using Foundation;
using UIKit;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Calls the named resource, then runs the nested statements.
    /// </summary>
    internal class Call : Statement
    {
        readonly string target;
        readonly IEnumerable<Statement> statements;

        public Call(string target, IEnumerable<Statement> statements)
        {
            this.target = target;
            this.statements = statements;
        }

        /// <summary>
        /// The digits and plus signs of text, the part a tel: link dials.
        /// </summary>
        internal static string PhoneNumber(string text)
        {
            return new string((text ?? "").Where(c => char.IsDigit(c) || c == '+').ToArray());
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The target is a phone number; the phone app is asked to call it.
            var number = PhoneNumber(target);
            if (number.Length == 0)
                LogicEngine.ScriptError("Call: {0} is no phone number", target);
            else
                UIApplication.SharedApplication.OpenUrl(new NSUrl("tel:" + number));
            ExecuteAll(statements, scope, callback);
        }
    }
}
