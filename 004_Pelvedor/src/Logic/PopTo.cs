using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using System.Linq;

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
            // The page is named by the element's first child, or its name attribute.
            var name = xml.Elements().FirstOrDefault()?.Value ?? (string)xml.Attribute("name");
            var navigation = ApplicationContext.Navigation;
            var screen = navigation?.ViewControllers.OfType<ScreenContainer>().FirstOrDefault(s => s.PageName == name);
            if (screen == null)
            {
                LogicEngine.ScriptError("PopTo: the page {0} is not shown", name);
                callback?.Invoke(false);
                return;
            }
            navigation.PopToViewController(screen, true);
            callback?.Invoke(true);
        }
    }
}
