using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Pelvedor.IoC;
using Pelvedor.Scripting;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Type has a private setter that the shown code never calls, so it stays null.
    /// </summary>
    internal class Event : StatementList
    {
        string type;

        /// <summary>
        /// The device sensor that fires this event (e.g. "shake"), or null.
        /// </summary>
        internal string deviceSensor;

        /// <summary>
        /// The event's sub-events (its nested Event elements), keyed by their name.
        /// </summary>
        internal Dictionary<string, Event> subEvents;

        /// <summary>
        /// The beacon this event listens for, or null; its numbers are in region.
        /// </summary>
        internal string beacon;

        internal BeaconRegion region;

        public Event(XElement xml)
            : base(xml)
        {
        }

        public string Type
        {
            get { return type; }
            private set { type = value; }
        }

        internal static Event Parse(XElement xml)
        {
            var @event = new Event(xml);
            @event.Name = (string)xml.Attribute("name");
            @event.deviceSensor = (string)xml.Attribute("deviceSensor");
            @event.beacon = (string)xml.Attribute("beacon");
            if (@event.beacon != null)
            {
                int.TryParse((string)xml.Attribute("major"), out var major);
                int.TryParse((string)xml.Attribute("minor"), out var minor);
                @event.region = new BeaconRegion { UUID = @event.beacon, major = major, minor = minor };
            }

            var nested = xml.Elements("Event").ToList();
            if (nested.Count > 0)
            {
                @event.subEvents = new Dictionary<string, Event>();
                foreach (var element in nested)
                {
                    var subEvent = Parse(element);
                    if (subEvent.Name != null)
                        @event.subEvents[subEvent.Name] = subEvent;
                }
            }
            return @event;
        }

        /// <summary>
        /// Runs the event's statements in the engine's scope.
        /// </summary>
        internal void ExecuteHandlers(LogicEngine engine, Action<object> callback = null)
        {
            Execute(engine.scope, callback);
        }

        /// <summary>
        /// Runs the event's statements in a fresh root scope, for the block given.
        /// </summary>
        internal void ExecuteHandlers(Action<object> callback = null, Block block = null)
        {
            Execute(new Scope(ServiceLocator.Get<CommandHandler>()) { Block = block }, callback);
        }
    }
}
