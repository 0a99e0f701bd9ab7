using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Goes back one screen.
    /// </summary>
    internal class GoBack : Statement
    {
        readonly XElement xml;

        public GoBack(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // A presented screen is dismissed; otherwise the navigation goes back one screen.
            var navigation = ApplicationContext.Navigation;
            var went = false;
            if (navigation?.PresentedViewController != null)
            {
                navigation.DismissViewController(true, null);
                went = true;
            }
            else if (navigation != null)
            {
                went = navigation.PopViewController(true) != null;
            }
            if (!went)
                LogicEngine.ScriptError("GoBack: there is no screen to go back to");
            callback?.Invoke(went);
        }
    }
}
