using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Pelvedor
{
    /// <summary>
    /// A user's configuration values, kept in an XML file and written back on Close.
    /// </summary>
    internal class LiveDb
    {
        readonly string file;
        readonly Dictionary<string, string> config;

        internal LiveDb(string file)
        {
            this.file = file;
            config = File.Exists(file)
                ? XDocument.Load(file).Root.Elements("config").ToDictionary(e => (string)e.Attribute("key"), e => e.Value)
                : new Dictionary<string, string>();
        }

        internal string GetConfig(string key, string defaultValue)
        {
            string value;
            return config.TryGetValue(key, out value) ? value : defaultValue;
        }

        internal void SetConfig(string key, string value)
        {
            config[key] = value;
        }

        internal void Close()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            new XDocument(new XElement("live", config.Select(kv => new XElement("config", new XAttribute("key", kv.Key), kv.Value)))).Save(file);
        }
    }
}
