/*
 * An exception whose StackTrace begins with the stack taken from Log.StackTrace at the moment the
 * property is read, followed by the usual trace. When Name is set, it is placed before that trace
 * with a colon. The wrapping constructor copies the inner exception's message and keeps it as
 * InnerException.
 */
using System;
using ObjCRuntime;

namespace System
{
    internal class DebuggableException : Exception
    {
        string name;

        public string Name
            {
                set
                {
                    name = value;
                }
            }

        public DebuggableException()
            {
            }

        public DebuggableException(string msg)
            : base(msg)
            {
            }

        public DebuggableException(Exception inner)
            : base(inner.Message, inner)
            {
            }

        public override string StackTrace
            {
                get
                {
                    return name == null

                           ? Log.StackTrace + "\n" + base.StackTrace
                           : Log.StackTrace + "\n" + name + ":" + base.StackTrace;
                }
            }
    }
}
