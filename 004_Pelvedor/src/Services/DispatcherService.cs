/*
 * Runs actions on the main thread: EnsureDispatchOnMainThread always queues the action and returns
 * at once, while EnsureDirectInvokeOnMainThread runs it inline on the main thread and otherwise
 * waits until the main thread has run it.
 */
using System;

namespace Pelvedor.Services
{
    [Foundation.Preserve(AllMembers = true)]
    internal class DispatcherService : IDispatcherService
    {
        public DispatcherService()
        {
        }

        public void EnsureDispatchOnMainThread(Action action)
        {
            Foundation.NSRunLoop.Main.BeginInvokeOnMainThread(() => action());
        }

        public void EnsureDirectInvokeOnMainThread(Action action)
        {
            if(Foundation.NSThread.IsMain)
                action();
            else
                Foundation.NSRunLoop.Main.InvokeOnMainThread(() => action());
        }

        public bool IsRunningOnMainThread()
        {
            return Foundation.NSThread.IsMain;
        }
    }
}
