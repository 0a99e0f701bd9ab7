/*
 * Holds one script event handler: the name of the control or screen, the event name, the statement
 * to run and the scope to run it in.
 */
using Pelvedor.Scripting;
using Pelvedor.Scripting.Statements;

namespace Pelvedor.Scripting
{
    public class EventListener
    {
        private readonly string _event;
        private readonly string _name;
        private readonly Statement _statement;

        /// <summary>
        /// Public and writable, unlike the other fields. When it is null, the engine runs the
        /// statement in its root scope instead.
        /// </summary>
        public Scope _scope;

        public EventListener(Scope scope, string name, string @event, Statement statement)
        {
            _name = name;
            _event = @event;
            _statement = statement;
            _scope = scope;
        }

        public string Event { get { return _event; } }
        public string Name { get { return _name; } }
        public Statement Statement { get { return _statement; } }
        public Scope Scope { get { return _scope; } }
    }
}
