// Replacement of the portal's push registration (webservice.svc/AssignDevice) for this project's
// runs and tests: the devices registered for push messages, one per device identifier with its
// latest token, kept in data/push/devices.xml.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Pelvedor.Servers
{
    internal sealed class Push : IApi
    {
        static readonly Regex TokenPattern = new Regex("^[0-9a-f]{64}$");

        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("POST", "/webservice.svc/AssignDevice", AssignDevice);
        }

        string DevicesFile
        {
            get { return Path.Combine(server.DataFolder, "push", "devices.xml"); }
        }

        /// <summary>
        /// version, deviceToken, deviceId, identifier, application: the device of that identifier
        /// gets the token (64 lowercase hex digits, as an iOS push token reads); a device registered
        /// before keeps one entry with its new token.
        /// </summary>
        void AssignDevice(Exchange exchange)
        {
            var form = Exchange.ParseForm(exchange.BodyText);
            string token = form["deviceToken"], identifier = form["identifier"];
            if (string.IsNullOrWhiteSpace(identifier) || token == null || !TokenPattern.IsMatch(token))
            {
                exchange.Text(400, "Missing identifier or malformed device token");
                return;
            }
            lock (server.Sync)
            {
                var file = DevicesFile;
                var devices = File.Exists(file) ? XDocument.Load(file) : new XDocument(new XElement("devices"));
                var device = devices.Root.Elements("device").FirstOrDefault(d => (string)d.Attribute("identifier") == identifier);
                if (device == null)
                {
                    device = new XElement("device", new XAttribute("identifier", identifier));
                    devices.Root.Add(device);
                }
                device.SetAttributeValue("token", token);
                device.SetAttributeValue("version", form["version"] ?? "");
                device.SetAttributeValue("deviceId", form["deviceId"] ?? "");
                device.SetAttributeValue("application", form["application"] ?? "");
                device.SetAttributeValue("registered", DateTime.UtcNow.ToString("o"));
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                devices.Save(file);
            }
            exchange.Text(200, "OK");
        }
    }
}
