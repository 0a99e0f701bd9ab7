// Replacement of the mobile web service (SOAP, mobileWebservice.asmx) for this project's runs and
// tests: GetDesignerInfo answers the designer's info as the designer holds it now, in
// data/designer/DesignerInfo.xml (a change made there shows in the app's live preview).
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace Pelvedor.Servers
{
    internal sealed class MobileWebService : IApi
    {
        const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        const string Tempuri = "http://tempuri.org/";

        Server server;

        public void Register(Router router, Server server)
        {
            this.server = server;
            router.Map("POST", "/mobileWebservice.asmx", Call);
        }

        string DesignerInfoFile
        {
            get { return Path.Combine(server.DataFolder, "designer", "DesignerInfo.xml"); }
        }

        /// <summary>
        /// A SOAP 1.1 call; the action (SOAPAction header, else the body's first element) picks the
        /// operation. A call that is not SOAP or names an operation this replacement does not serve
        /// is answered with a SOAP fault.
        /// </summary>
        void Call(Exchange exchange)
        {
            string operation;
            try
            {
                var request = new XmlDocument();
                request.LoadXml(exchange.BodyText);
                var body = request.DocumentElement != null && request.DocumentElement.LocalName == "Envelope" && request.DocumentElement.NamespaceURI == Soap
                    ? request.DocumentElement["Body", Soap] : null;
                if (body == null)
                {
                    Fault(exchange, "soap:Client", "The request is not a SOAP envelope.");
                    return;
                }
                var action = (exchange.Header("SOAPAction") ?? "").Trim('"');
                operation = action.StartsWith(Tempuri, StringComparison.Ordinal) ? action.Substring(Tempuri.Length)
                    : body.FirstChild != null ? body.FirstChild.LocalName : "";
            }
            catch (XmlException ex)
            {
                Fault(exchange, "soap:Client", "The request is not XML: " + ex.Message);
                return;
            }
            if (operation != "GetDesignerInfo")
            {
                Fault(exchange, "soap:Client", "Unknown operation " + operation);
                return;
            }
            var data = new DataSet("DesignerInfo");
            lock (server.Sync)
            {
                if (File.Exists(DesignerInfoFile))
                {
                    data.ReadXml(DesignerInfoFile);
                }
            }
            data.AcceptChanges();
            Envelope(exchange, 200, writer =>
            {
                writer.WriteStartElement("GetDesignerInfoResponse", Tempuri);
                writer.WriteStartElement("GetDesignerInfoResult", Tempuri);
                data.WriteXmlSchema(writer);
                data.WriteXml(writer, XmlWriteMode.DiffGram);
                writer.WriteEndElement();
                writer.WriteEndElement();
            });
        }

        static void Fault(Exchange exchange, string code, string message)
        {
            Envelope(exchange, 500, writer =>
            {
                writer.WriteStartElement("soap", "Fault", Soap);
                writer.WriteElementString("faultcode", code);
                writer.WriteElementString("faultstring", message);
                writer.WriteEndElement();
            });
        }

        static void Envelope(Exchange exchange, int status, Action<XmlWriter> body)
        {
            var buffer = new MemoryStream();
            using (var writer = XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartElement("soap", "Envelope", Soap);
                writer.WriteStartElement("soap", "Body", Soap);
                body(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            exchange.Bytes(status, "text/xml; charset=utf-8", buffer.ToArray());
        }
    }
}
