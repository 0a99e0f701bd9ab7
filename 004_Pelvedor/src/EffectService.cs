using System;

namespace Pelvedor
{
    /// <summary>
    /// Hands an app action to the screen in front as a script event of its Screen scope, named
    /// after the action (e.g. DidEnterBackground).
    /// </summary>
    internal class EffectService : Runtime.IEffectService
    {
        internal const string ScreenScope = "Screen";

        public void SendAction(SendAction action, WidgetBase page)
        {
            if (page != null)
                page.FireScriptEvent(ScreenScope, action.ToString());
        }
    }
}
