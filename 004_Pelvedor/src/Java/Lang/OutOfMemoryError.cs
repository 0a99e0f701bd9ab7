/*
 * An exception type with only a parameterless constructor and no message.
 */
using System;

namespace Java.Lang
{
    class OutOfMemoryError : System.Exception
    {
        public OutOfMemoryError()
        {
        }
    }
}
