/*
 * A child Scope built over a parent, so name lookups and command-handler searches fall back to the
 * parent chain. Unwiring hands off to the base Scope.
 */
using Pelvedor.DataModel;
using System;

namespace Pelvedor.Scripting
{
    internal partial class WebServiceScope : Scope
    {
        private ApplicationInfo app;

        /// <summary>
        /// ScriptEngine builds one of these over its root scope.
        /// </summary>
        public WebServiceScope(Scope parent)
            : base(parent)
        {
        }

        private void FireOnPrepare(object sender, EventArgs e)
        {

        }

        private void FireOnError(object sender, AMWebserviceOnFailedEventArgs e)
        {

        }

        private void FireOnSuccess(object sender, AMWebserviceOnSuccessEventArgs e)
        {

        }

        public override void DoUnwireEvents()
        {
            base.DoUnwireEvents();
        }
    }
}
