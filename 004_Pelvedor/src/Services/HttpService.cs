using System;
using System.Net;
using System.Text;

namespace Pelvedor.Services
{
	/// <summary>
	/// One web connection: posts text to an address and gives the answer.
	/// </summary>
	internal class HttpService : IDisposable
	{
		readonly WebClient client = new WebClient { Encoding = Encoding.UTF8 };

		/// <summary>
		/// Posts the text (as plain UTF-8 text) to the address and gives the answer's text; a
		/// refused or unreachable address throws a WebException.
		/// </summary>
		internal string Post(string url, string text)
		{
			client.Headers[HttpRequestHeader.ContentType] = "text/plain; charset=utf-8";
			return client.UploadString(url, "POST", text);
		}

		public void Dispose()
		{
			client.Dispose();
		}
	}
}
