using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Pelvedor.Scripting;
using System.Linq;
using Foundation;

namespace Pelvedor.Logic
{
    /// <summary>
    /// Saves the data the element names.
    /// </summary>
    internal class Save : Statement
    {
        readonly XElement xml;

        /// <summary>
        /// Kept values are stored in the user defaults under their name with this prefix.
        /// </summary>
        internal const string KeyPrefix = "Logic.";

        public Save(XElement xml)
            : base(xml)
        {
            this.xml = xml;
        }

        public override void Execute(Scope scope, Action<object> callback)
        {
            // The element's children name the values to keep; without children all data is kept.
            var names = xml.Elements().Select(e => e.Value).Where(n => !string.IsNullOrEmpty(n)).ToList();
            var data = LogicValues.Data;
            if (names.Count == 0)
                names = data.Keys.ToList();
            var defaults = NSUserDefaults.StandardUserDefaults;
            foreach (var name in names)
            {
                if (data.TryGetValue(name, out var value) && value != null)
                    defaults.SetString(LogicValues.Text(value), KeyPrefix + name);
                else
                    defaults.RemoveObject(KeyPrefix + name);
            }
            defaults.Synchronize();
            callback?.Invoke(names.Count);
        }
    }
}
