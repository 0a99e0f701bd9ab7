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
                return new WebServiceScope(_scope);
            }
        }

        public ScriptEngine(Scope scope)
        {
            _scope = scope;
            _eventListeners = new List<EventListener>();
            // The application's logic, handed over by the running application's context.
            logic = IoC.ServiceLocator.Get<ApplicationContext>()?.Logic;
        }

        /// <summary>
        /// The lines the script wrote with writeln, in order.
        /// </summary>
        public List<string> Output { get; } = new List<string>();

        /// <summary>
        /// The errors of the last parse and of the runs since: syntax errors (with line and column)
        /// and errors of statements that failed.
        /// </summary>
        public List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Raised for each error, with the ScriptExecuteException as the Exception and its ErrorCode.
        /// </summary>
        public event EventHandler<ResultEventArgs> ScriptError;

        /// <summary>
        /// Parses the script and keeps its events; its top-level statements (declarations,
        /// functions) run at once in the root scope. A script with a syntax error is reported through
        /// ScriptError and Errors, and none of it runs.
        /// </summary>
        public void ParseScript(string script)
        {
            if (string.IsNullOrWhiteSpace(script))
                return;
            try
            {
                var lexer = new Compiler.GLexer(new Antlr.Runtime.ANTLRStringStream(script));
                var parser = new Compiler.GParser(new Antlr.Runtime.CommonTokenStream(lexer));
                var tree = parser.compileUnit().Tree;
                var syntaxErrors = new List<string>(lexer.Errors);
                syntaxErrors.AddRange(parser.Errors);
                if (syntaxErrors.Count > 0)
                {
                    Report(new ScriptExecuteException("Syntax error: " + string.Join("; ", syntaxErrors)), ErrorCode.SyntaxError);
                    return;
                }
                if (tree == null)
                    return;

                var walker = new Compiler.TreeParser(new Antlr.Runtime.Tree.CommonTreeNodeStream(tree), _scope, WriteLine);
                var unit = walker.compileUnit();
                _eventListeners.AddRange(unit.eventListeners);
                var statements = unit.statements;
                var body = new BlockStatement(() => statements);
                body.ExecutionCompleted += (sender, e) => ReportIfFailed(e);
                body.ExecuteIn(_scope);
            }
            catch (Exception e)
            {
                Report(new ScriptExecuteException("Syntax error: " + e.Message, e), ErrorCode.SyntaxError);
            }
        }

        void WriteLine(string line)
        {
            Output.Add(line);
            Console.WriteLine(line);
        }

        void ReportIfFailed(ResultEventArgs e)
        {
            if (e.Exception != null)
                Report(e.Exception as ScriptExecuteException ?? new ScriptExecuteException(e.Exception.Message, e.Exception), e.ErrorCode);
        }

        void Report(ScriptExecuteException exception, ErrorCode code)
        {
            Errors.Add(exception.Message);
            Pelvedor.Debug.LogError(Pelvedor.Services.MessageType.Service, "Script: {0}", exception.Message);
            ScriptError?.Invoke(this, new ResultEventArgs(exception) { ErrorCode = code });
        }

        /// <summary>
        /// Runs the script's handlers of the event on the named control or screen, one after the
        /// other, then hands the event to the application's logic. The optional index defaults to
        /// zero when the caller does not give one.
        /// </summary>
        public void ExecuteEvent(string name, string @event, Action callback, int i = 0)
        {
            var listeners = _eventListeners.FindAll(l =>
                string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase) && string.Equals(l.Event, @event, StringComparison.OrdinalIgnoreCase));
            if (i < listeners.Count)
            {
                // The handler removes itself, so the listener's statement, run on every event, does
                // not gather handlers; the next listener starts once this one has completed.
                var listener = listeners[i];
                var done = false;
                EventHandler<ResultEventArgs> completed = null;
                completed = (sender, e) =>
                {
                    listener.Statement.ExecutionCompleted -= completed;
                    if (done)
                        return;
                    done = true;
                    ReportIfFailed(e);
                    ExecuteEvent(name, @event, callback, i + 1);
                };
                listener.Statement.ExecutionCompleted += completed;
                try
                {
                    listener.Statement.Execute(listener.Scope ?? _scope);
                }
                catch (Exception e)
                {
                    listener.Statement.ExecutionCompleted -= completed;
                    if (!done)
                    {
                        done = true;
                        Report(new ScriptExecuteException(e.Message, e), ErrorCode.None);
                        ExecuteEvent(name, @event, callback, i + 1);
                    }
                }
                return;
            }
            if (logic == null)
            {
                callback?.Invoke();
                return;
            }
            logic.ExecuteEvent(name, @event, result => callback?.Invoke());
        }

        /// <summary>
        /// Makes the value known to the script under the name, in the root scope.
        /// </summary>
        public void AddVariable(string name, object value)
        {
            _scope.Declare(name, value);
        }

        /// <summary>
        /// The control of a Button or Label item of a screen with a script; null for other items.
        /// </summary>
        internal static UIKit.UIView CreateControl(ApplicationItem item, CoreGraphics.CGRect frame)
        {
            switch (item.Widget)
            {
                case "Button":
                    var button = new UIKit.UIButton(frame);
                    button.SetTitle(item.Caption, UIKit.UIControlState.Normal);
                    return button;
                case "Label":
                    return new DWLabel(frame) { Layout = new DWLayoutParam { NoHTML = true }, Text = item.Caption };
                default:
                    return null;
            }
        }

        /// <summary>
        /// The engine of a screen's script: its controls are known by their item names, then the
        /// script is parsed and its top-level statements run.
        /// </summary>
        internal static ScriptEngine ForScreen(string script, IDictionary<string, object> controls)
        {
            var engine = new ScriptEngine(new Scope(IoC.ServiceLocator.Get<CommandHandler>()));
            foreach (var control in controls)
                engine.AddControl(control.Key, control.Value);
            engine.ParseScript(script);
            return engine;
        }

        /// <summary>
        /// Makes a control of the screen known to the script under its name, as the proxy scripts
        /// use for its kind; a tap on a button runs the script's Click event of that name.
        /// </summary>
        internal void AddControl(string name, object control)
        {
            object proxy = control;
            if (control is UIKit.UIButton)
            {
                var button = new ButtonProxy(control);
                button.BindClick(() => ExecuteEvent(name, "Click", null));
                proxy = button;
            }
            else if (control is DWLabel)
                proxy = new LabelProxy(control);
            AddVariable(name, proxy);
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

        /// <summary>
        /// A screen with a script engine runs in script mode.
        /// </summary>
        public static implicit operator bool(ScriptEngine engine)
        {
            return !ReferenceEquals(engine, null);
        }
    }
}
