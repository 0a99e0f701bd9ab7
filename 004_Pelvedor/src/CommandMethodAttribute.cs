using System;

namespace Pelvedor
{
    /// <summary>
    /// Marks a class whose marked methods the command handler offers as commands, and those methods.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true)]
    internal sealed class CommandMethodAttribute : Attribute
    {
    }
}
