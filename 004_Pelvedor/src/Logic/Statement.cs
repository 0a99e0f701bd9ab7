using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Base of every workflow step. A step reports completion only by calling its callback, which
    /// is how steps are chained.
    /// </summary>
    internal abstract class Statement
    {
        string name;

        public Statement() : base() { }

        public Statement(XElement xml)
            : base() { }

        /// <summary>
        /// Implementations must call the callback exactly once when done, or the chain that follows
        /// never runs.
        /// </summary>
        public abstract void Execute(Scope scope, Action<object> callback);

        /// <summary>
        /// Runs action on the app's audio service and reports whether it is playing afterwards;
        /// without an audio service the statement named name reports that and answers false.
        /// </summary>
        internal static void WithAudio(string name, Action<object> callback, Action<Services.IAudioService> action)
        {
            var audio = IoC.ServiceLocator.Get<Services.IAudioService>();
            if (audio == null)
            {
                LogicEngine.ScriptError(name + ": there is no audio service");
                callback?.Invoke(false);
                return;
            }
            action(audio);
            callback?.Invoke(audio.IsPlaying);
        }

        /// <summary>
        /// Runs the statements one after another, each starting from the previous one's callback,
        /// and reports the last one's result; statements that could not be parsed (null) are left
        /// out.
        /// </summary>
        internal static void ExecuteAll(IEnumerable<Statement> statements, Scope scope, Action<object> callback)
        {
            var list = statements == null ? new List<Statement>() : statements.Where(s => s != null).ToList();
            ExecuteFrom(list, 0, null, scope, callback);
        }

        static void ExecuteFrom(List<Statement> list, int index, object result, Scope scope, Action<object> callback)
        {
            if (index >= list.Count)
            {
                callback?.Invoke(result);
                return;
            }
            list[index].Execute(scope, r => ExecuteFrom(list, index + 1, r, scope, callback));
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
    }
}
