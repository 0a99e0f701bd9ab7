/*
 * Declares message display through ShowMessage overloads that add a MessageType, an int timeout,
 * or both to the title and message.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pelvedor.Services
{
    internal interface IMessageService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowMessage(string title, string message);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowMessage(string title, string message, MessageType messageType);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowMessage(string title, string message, int timeout);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowMessage(string title, string message, MessageType messageType, int timeout);

        /// <summary>
        /// The callback takes an int, and buttons is a params array, so callers list the button
        /// titles after the callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ShowMessage(string title, string message, Action<int> callBack, params string[] buttons);
    }
}
