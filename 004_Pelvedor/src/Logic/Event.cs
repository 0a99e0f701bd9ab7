using System;
using System.Xml.Linq;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Type has a private setter that the shown code never calls, so it stays null.
    /// </summary>
    internal class Event : StatementList
    {
        string type;

        public Event(XElement xml)
            : base(xml)
        {
        }

        public string Type
        {
            get { return type; }
            private set { type = value; }
        }
    }
}
