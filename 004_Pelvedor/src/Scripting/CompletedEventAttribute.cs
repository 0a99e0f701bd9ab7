using System;

namespace Pelvedor.Scripting
{
    /// <summary>
    /// The attribute stores an event name that nothing shown reads back, because the property has
    /// no getter.
    /// </summary>
    public class CompletedEventAttribute : Attribute
    {
        private string eventName;

        public CompletedEventAttribute(string eventName)
        {
            this.EventName = eventName;
        }

        public string EventName
        {
            set
            {
                this.eventName = value;
            }
        }
    }
}
