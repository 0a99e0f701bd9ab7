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
        private Block _block;

        public Scope Parent
        {
            set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// The block this scope runs for: its own, else the nearest parent's; null when none has one.
        /// </summary>
        internal Block Block
        {
            get
            {
                return _block ?? _parent?.Block;
            }
            set
            {
                _block = value;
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

        public Scope()
            : this((Scope)null)
        {
        }

        public Scope(Scope parent)
        {
            _symbols = new Dictionary<string, Symbol>(System.StringComparer.OrdinalIgnoreCase);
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
        /// Adds the symbol to this scope, replacing one of the same name.
        /// </summary>
        public void AddSymbol(Symbol symbol)
        {
            _symbols[symbol.Name] = symbol;
        }

        /// <summary>
        /// The symbol of the name in this scope or the nearest parent that has it; null when none has.
        /// </summary>
        public Symbol Lookup(string name)
        {
            for (var scope = this; scope != null; scope = scope._parent)
            {
                Symbol symbol;
                if (name != null && scope._symbols.TryGetValue(name, out symbol))
                    return symbol;
            }
            // A name no scope declares may be an object the command handler knows (Application,
            // Device, Camera ...).
            var handler = FindCommandHandler();
            var known = handler == null || name == null ? null : handler.GetObject(name);
            return known == null ? null : new VariableSymbol(name, known);
        }

        /// <summary>
        /// Declares a variable in this scope, hiding one of the same name further out; returns the value.
        /// </summary>
        public object Declare(string name, object value)
        {
            _symbols[name] = new VariableSymbol(name, value);
            return value;
        }

        /// <summary>
        /// Sets the variable where it is declared, in this scope or a parent; a name not declared yet
        /// is declared here. Returns the value.
        /// </summary>
        public object Assign(string name, object value)
        {
            var variable = Lookup(name) as VariableSymbol;
            if (variable == null)
                return Declare(name, value);
            variable.Value = value;
            return value;
        }

        /// <summary>
        /// The command library of the nearest scope's command handler that offers the command of
        /// the name taking count arguments; null when there is none.
        /// </summary>
        internal object FindCommand(string name, int count = 0)
        {
            var handler = FindCommandHandler();
            return handler == null ? null : handler.FindLibrary(name, count);
        }

        /// <summary>
        /// The command handler of the nearest scope that has one; null when none has.
        /// </summary>
        internal CommandHandler FindCommandHandler()
        {
            for (var scope = this; scope != null; scope = scope._parent)
            {
                if (scope._commandHandler != null)
                    return scope._commandHandler;
            }
            return null;
        }

        /// <summary>
        /// Does nothing here; subclasses override it and call this base method.
        /// </summary>
        public virtual void DoUnwireEvents()
        {

        }
    }
}
