using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Pelvedor.Logic;
using Pelvedor.Scripting.Statements;
using Pelvedor.Scripting.Internals;

using Stmt = Pelvedor.Scripting.Statements.Statement;

namespace Pelvedor.Scripting
{
    public class ScriptExecuteException : InvalidOperationException
    {
        public ScriptExecuteException(string message) : base(message)
        {

        }

        public ScriptExecuteException(string message, Exception inner)
            : base(message, inner)
        {

        }
    }

    /// <summary>
    /// Holds the root scope and the event listeners for a script; unwiring is handed to the scope.
    /// </summary>
    public class ScriptEngine : ICanUnwireEvents
    {
        internal Scope _scope; //this holds all the controls/screens and current and named var declarations

        private List<EventListener> _eventListeners;

        private LogicEngine logic;

        /// <summary>
        /// A new scope is created on each read, with the root scope as its parent.
        /// </summary>
        private Scope CreateWebServiceScope
        {
            get
            {
                var webservice = new WebServiceScope(_scope);
                return webservice;
            }
        }

        public ScriptEngine(Scope scope)
        {
            _scope = scope;
            _eventListeners = new List<EventListener>();
            // The application's logic, handed over by the running application's context.
            logic = IoC.ServiceLocator.Get<ApplicationContext>()?.Logic;
        }

        public void ParseScript(string script)
        {
        }

        /// <summary>
        /// The optional index defaults to zero when the caller does not give one.
        /// </summary>
        public void ExecuteEvent(string name, string @event, Action callback, int i = 0)
        {
            if (logic == null)
            {
                callback?.Invoke();
                return;
            }
            logic.ExecuteEvent(name, @event, result => callback?.Invoke());
        }

        public void AddVariable(string name, object value)
        {
        }

        public void DoUnwireEvents()
        {
            _scope.DoUnwireEvents();
        }

        private class DelegateTextWriter : TextWriter
        {
            public override Encoding Encoding
            {
                get
                {
                    return Encoding.Unicode;
                }
            }

            public override void Write(char value)
            {
                base.Write(value);
            }

            public override void Write(string value)
            {
                // A null string is dropped here instead of being passed to the base writer.
                if (value == null)
                {
                    return;
                }

                base.Write(value);
            }

            public override void Write(char[] buffer, int index, int count)
            {
                base.Write(buffer, index, count);
            }
        }
    }
}
