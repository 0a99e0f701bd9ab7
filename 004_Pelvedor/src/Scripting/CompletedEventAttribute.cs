using System;

namespace Pelvedor.Scripting
{
    /// <summary>
    /// Names the event a command method raises when its work is done.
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
            get
            {
                return this.eventName;
            }
            set
            {
                this.eventName = value;
            }
        }
    }
}
