using System.Collections.Generic;
using Pelvedor.Scripting;

namespace Pelvedor
{
    /// <summary>
    /// The scope a list's script runs in: the app's commands, with the lists it serves known by
    /// their names.
    /// </summary>
    internal class DummyService : Scope
    {
        internal ScriptBridge Bridge { get; private set; }

        internal DummyService(ScriptBridge bridge, IEnumerable<CMSList> services)
            : base(IoC.ServiceLocator.Get<CommandHandler>())
        {
            Bridge = bridge;
            foreach (var service in services)
                if (!string.IsNullOrEmpty(service.Name))
                    Declare(service.Name, service);
        }
    }
}
