// Replacement of the app's backends for this project's runs and tests: one request and its
// answer, as the API files see them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Net;
using System.Text;

namespace Pelvedor.Servers
{
    internal sealed class Exchange
    {
        readonly HttpListenerContext context;
        byte[] body;

        public Exchange(HttpListenerContext context)
        {
            this.context = context;
            Path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            Query = ParseForm(context.Request.Url.Query.TrimStart('?'));
        }

        public string Method
        {
            get { return context.Request.HttpMethod; }
        }

        /// <summary>
        /// The unescaped path, from the first '/'.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// The path after the prefix of the route that took the request.
        /// </summary>
        public string Rest { get; set; }

        /// <summary>
        /// The query string's parameters (names case-insensitive).
        /// </summary>
        public NameValueCollection Query { get; private set; }

        public string ContentType
        {
            get { return context.Request.ContentType ?? ""; }
        }

        public int Status { get; private set; }

        public byte[] Body
        {
            get
            {
                if (body == null)
                {
                    var buffer = new MemoryStream();
                    context.Request.InputStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
                return body;
            }
        }

        public string BodyText
        {
            get { return Encoding.UTF8.GetString(Body); }
        }

        public void Text(int status, string text)
        {
            Bytes(status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Answers the data set as DataSet XML with its schema inline.
        /// </summary>
        public void Xml(int status, DataSet data)
        {
            var buffer = new MemoryStream();
            data.WriteXml(buffer, XmlWriteMode.WriteSchema);
            Bytes(status, "text/xml; charset=utf-8", buffer.ToArray());
        }

        public void Bytes(int status, string contentType, byte[] data)
        {
            Status = status;
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.OutputStream.Close();
        }

        /// <summary>
        /// Reads name=value pairs joined by '&amp;', as a query string or a form body holds them.
        /// </summary>
        public static NameValueCollection ParseForm(string text)
        {
            var values = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? "" : pair.Substring(equals + 1);
                values.Add(Decode(name), Decode(value));
            }
            return values;
        }

        static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        /// <summary>
        /// The request header of the name, or null.
        /// </summary>
        public string Header(string name)
        {
            return context.Request.Headers[name];
        }

        /// <summary>
        /// The page (1-based; 0 when none is asked) and page size (default 10) of the query; a bad one is
        /// answered 400 and gives false.
        /// </summary>
        public bool TryPaging(out int page, out int pageSize)
        {
            page = 0;
            pageSize = 10;
            if (Query["page"] != null && (!int.TryParse(Query["page"], out page) || page < 1)
                || Query["pageSize"] != null && (!int.TryParse(Query["pageSize"], out pageSize) || pageSize < 1))
            {
                Text(400, "Bad page or pageSize");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The items of the page asked with TryPaging; all of them when no page is asked.
        /// </summary>
        public static List<T> PageOf<T>(List<T> items, int page, int pageSize)
        {
            if (page == 0)
            {
                return items;
            }
            int first = Math.Min((page - 1) * pageSize, items.Count);
            return items.GetRange(first, Math.Min(pageSize, items.Count - first));
        }
    }
}
