/*
 * Declares main-thread helpers: a check for whether the caller is on the main thread, and two ways
 * to run an Action there.
 */
using System;
using System.Runtime.CompilerServices;

namespace Pelvedor.Services
{
    internal interface IDispatcherService
    {        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void EnsureDispatchOnMainThread(Action action);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EnsureDirectInvokeOnMainThread(Action action);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsRunningOnMainThread();
    }
}
