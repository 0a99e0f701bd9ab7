/*
 * Declares a queue of JanitorTask items: enqueue, cancel, membership tests by task or by tag
 * object, and saving and loading of pending tasks.
 */
using System.Runtime.CompilerServices;

namespace Pelvedor.Services
{    
    internal interface IJanitorService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CancelTask(JanitorTask task);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EnqueueTask(JanitorTask task);

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsInQueue(JanitorTask task);

        /// <summary>
        /// Looks up the queue by a tag object instead of by the task instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IsInQueue(object tag);

        [MethodImpl(MethodImplOptions.NoInlining)]
        void LoadPendingTasks();

        [MethodImpl(MethodImplOptions.NoInlining)]
        void SavePendingTasks();
    }
}
