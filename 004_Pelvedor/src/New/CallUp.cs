using System;
using System.Net;
using System.Text;

namespace Pelvedor.New
{
	/// <summary>
	/// The backend's video calls (subscribed, subscribe, video?profile=, video{id} ...): a GET of
	/// the command at LaunchHelper.CallUpUrl, whose answer (JSON) goes to the callback.
	/// </summary>
	static class CallUp
	{
		/// <summary>
		/// Calls back with the answer, or with null and the error when the call fails. The tag
		/// names the caller; the request is sent as it is, unsealed, whatever the encryption asked.
		/// </summary>
		internal static void Send(string command, Action<string, Exception> done, string tag, EncryptionType encryption = EncryptionType.None)
		{
			string answer = null;
			Exception error = null;
			try
			{
				using (var client = new WebClient { Encoding = Encoding.UTF8 })
					answer = client.DownloadString(LaunchHelper.CallUpUrl + command);
			}
			catch (WebException e)
			{
				error = e;
			}
			if (done != null)
				done(answer, error);
		}

		/// <summary>
		/// Posts the JSON to the command at LaunchHelper.CallUpUrl; calls back as Send does.
		/// </summary>
		internal static void SendJsonRequest(string command, string json, Action<string, Exception> done, string tag)
		{
			string answer = null;
			Exception error = null;
			try
			{
				using (var client = new WebClient { Encoding = Encoding.UTF8 })
				{
					client.Headers[HttpRequestHeader.ContentType] = "application/json";
					answer = client.UploadString(LaunchHelper.CallUpUrl + command, json);
				}
			}
			catch (WebException e)
			{
				error = e;
			}
			if (done != null)
				done(answer, error);
		}

		/// <summary>
		/// Sends the command; its answer is not read.
		/// </summary>
		internal static void Send(string command)
		{
			Send(command, null, null);
		}
	}
}
