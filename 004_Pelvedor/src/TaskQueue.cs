using System;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Named start-up tasks, run one after another on the main loop. After each task the
    /// registered after-action delegates run (the window refreshes).
    /// </summary>
    internal static class TaskQueue
    {
        static readonly object sync = new object();
        static readonly LinkedList<KeyValuePair<string, Action<string>>> tasks = new LinkedList<KeyValuePair<string, Action<string>>>();
        static readonly List<Action> afterActions = new List<Action>();
        static bool scheduled;

        internal static void RegisterAfterActionDelegate(Action afterAction)
        {
            lock (sync)
            {
                if (!afterActions.Contains(afterAction))
                    afterActions.Add(afterAction);
            }
        }

        /// <summary>
        /// An urgent task runs before the tasks already waiting.
        /// </summary>
        internal static void EnqueueTask(string name, Action<string> task, bool urgent)
        {
            lock (sync)
            {
                var item = new KeyValuePair<string, Action<string>>(name, task);
                if (urgent)
                    tasks.AddFirst(item);
                else
                    tasks.AddLast(item);
                if (scheduled)
                    return;
                scheduled = true;
            }
            UtilityMethods.RunOnMainThread(RunNext);
        }

        static void RunNext()
        {
            KeyValuePair<string, Action<string>> next;
            Action[] after;
            lock (sync)
            {
                if (tasks.Count == 0)
                {
                    scheduled = false;
                    return;
                }
                next = tasks.First.Value;
                tasks.RemoveFirst();
                after = afterActions.ToArray();
            }
            try
            {
                next.Value(next.Key);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Task '{0}' failed: {1}", next.Key, ex);
            }
            foreach (var action in after)
                action();
            UtilityMethods.RunOnMainThread(RunNext);
        }
    }
}
