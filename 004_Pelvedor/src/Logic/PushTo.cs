using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using System.Linq;
using Pelvedor.IoC;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Pushes the named resource onto the navigation stack, then runs the nested statements.
    /// </summary>
    internal class PushTo : Statement
    {
        readonly string target;
        readonly IEnumerable<Statement> statements;

        public PushTo(string target, IEnumerable<Statement> statements)
        {
            this.target = target;
            this.statements = statements;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The page's screen goes on top of the navigation, so GoBack returns from it. A screen
            // that is already shown is popped back to instead of pushed twice.
            var navigation = ApplicationContext.Navigation;
            var screen = string.IsNullOrEmpty(target) ? null : ServiceLocator.Get<ApplicationContext>()?.ScreenFor(target);
            if (screen == null || navigation == null)
                LogicEngine.ScriptError("PushTo: there is no page {0}", target);
            else if (navigation.ViewControllers.Contains(screen))
                navigation.PopToViewController(screen, true);
            else
                navigation.PushViewController(screen, true);
            ExecuteAll(statements, scope, callback);
        }
    }
}
