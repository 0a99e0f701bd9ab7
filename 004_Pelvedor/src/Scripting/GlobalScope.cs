/*
 * A Scope subclass whose unwiring only hands off to the base Scope.
 */
using Pelvedor.DataModel;

namespace Pelvedor.Scripting
{
    internal partial class GlobalScope : Scope
    {
        private ApplicationInfo app;

        public override void DoUnwireEvents()
        {
            base.DoUnwireEvents();
        }
    }
}
