using System;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// Keeps track of the long-running operations in progress: an operation attaches under its
    /// name when it starts and detaches when it is done. One that stays attached is logged as
    /// hanging when the next attaches after MaximumDuration.
    /// </summary>
    internal class Watchdog
    {
        private static readonly Watchdog instance = new Watchdog();
        private readonly Dictionary<string, List<DateTime>> attached = new Dictionary<string, List<DateTime>>();

        internal static Watchdog Instance
        {
            get { return instance; }
        }

        internal TimeSpan MaximumDuration { get; set; } = TimeSpan.FromMinutes(2);

        internal void Attach(string name)
        {
            lock (attached)
            {
                List<DateTime> started;
                if (!attached.TryGetValue(name, out started))
                    attached[name] = started = new List<DateTime>();
                foreach (var time in started)
                {
                    if (DateTime.UtcNow - time > MaximumDuration)
                        Debug.Log(Services.MessageType.Service, "Watchdog: {0} attached since {1:u} and still running", name, time);
                }
                started.Add(DateTime.UtcNow);
            }
        }

        internal void Detach(string name)
        {
            lock (attached)
            {
                List<DateTime> started;
                if (attached.TryGetValue(name, out started) && started.Count > 0)
                {
                    started.RemoveAt(0);
                    if (started.Count == 0)
                        attached.Remove(name);
                }
            }
        }

        /// <summary>
        /// The number of operations attached under the name and not yet detached.
        /// </summary>
        internal int Running(string name)
        {
            lock (attached)
            {
                List<DateTime> started;
                return attached.TryGetValue(name, out started) ? started.Count : 0;
            }
        }
    }
}
