using System;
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
