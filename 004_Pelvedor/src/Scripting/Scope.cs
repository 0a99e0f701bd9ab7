using System.Collections.Generic;
using Pelvedor.DataModel;
using Pelvedor.Scripting.Internals;

namespace Pelvedor.Scripting
{
    /// <summary>
    /// A node in a chain of variable scopes. Each scope keeps its own symbols and may point to a
    /// parent.
    /// </summary>
    public class Scope : ICanUnwireEvents
    {
        private Scope _parent;
        private readonly Dictionary<string, Symbol> _symbols;
        private readonly CommandHandler _commandHandler;

        public Scope Parent
        {
            set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// Subclasses get the live dictionary, not a copy.
        /// </summary>
        protected Dictionary<string, Symbol> Symbols
        {
            get
            {
                return _symbols;
            }
        }

        public Scope(Scope parent)
        {
            _symbols = new Dictionary<string, Symbol>();
            _parent = parent;
        }

        /// <summary>
        /// A root scope whose names are resolved through the command handler.
        /// </summary>
        internal Scope(CommandHandler commandHandler)
            : this((Scope)null)
        {
            _commandHandler = commandHandler;
        }

        /// <summary>
        /// Does nothing here; subclasses override it and call this base method.
        /// </summary>
        public virtual void DoUnwireEvents()
        {

        }
    }
}
