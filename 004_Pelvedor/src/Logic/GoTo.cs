using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using System.Linq;
using Pelvedor.IoC;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Navigates to the named resource, then runs the nested statements.
    /// </summary>
    internal class GoTo : Statement
    {
        readonly string target;
        readonly IEnumerable<Statement> statements;
        readonly XElement xml;

        public GoTo(string target, IEnumerable<Statement> statements, XElement xml)
        {
            this.target = target;
            this.statements = statements;
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The page becomes the navigation's only screen: there is no way back from it. A name
            // that is no page opens the item of that name from the screen on top.
            var context = ServiceLocator.Get<ApplicationContext>();
            var navigation = ApplicationContext.Navigation;
            var screen = string.IsNullOrEmpty(target) ? null : context?.ScreenFor(target);
            if (screen != null && navigation != null)
            {
                navigation.SetViewControllers(new[] { screen }, (string)xml?.Attribute("animated") != "false");
            }
            else
            {
                var item = context?.Application?.FlattenedForEach()?.FirstOrDefault(i => i.Name == target);
                if (item != null)
                    ApplicationContext.NavigateOrPushItem(item);
                else
                    LogicEngine.ScriptError("GoTo: there is no page or item {0}", target);
            }
            ExecuteAll(statements, scope, callback);
        }
    }
}
