/*
 * Declares a class whose only member is an empty parameterless constructor.
 */
using Newtonsoft.Json;
using WebKit;




namespace Pelvedor
{
    class JavaScriptNotificationModule
    {
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public JavaScriptNotificationModule()
        {
        }

    }
}
