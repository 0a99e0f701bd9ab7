using System;
using System.Threading.Tasks;
using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// Mails a plain text message through the portal's SendMail call, waiting at most the timeout
	/// (seconds; null waits until the call ends).
	/// </summary>
	internal class SimpleMailer
	{
		readonly string to;
		readonly string subject;
		readonly string body;
		readonly float? timeout;

		public SimpleMailer(string to, string subject, string body, float? timeout)
		{
			this.to = to;
			this.subject = subject;
			this.body = body;
			this.timeout = timeout;
		}

		/// <summary>
		/// Sends the mail; false when the portal did not take it in time.
		/// </summary>
		internal bool Send()
		{
			var call = new ExternalWebCall(LaunchHelper.PortalUrl + "SendMail", Environment.DataProviderMethod.POST)
			{
				Body = "to=" + Uri.EscapeDataString(to ?? string.Empty) + "&subject=" + Uri.EscapeDataString(subject ?? string.Empty) + "&body=" + Uri.EscapeDataString(body ?? string.Empty)
			};
			var sending = Task.Run(() => IoC.ServiceLocator.Get<IWebWorkerService>().Execute(call));
			if (timeout.HasValue ? !sending.Wait(TimeSpan.FromSeconds(timeout.Value)) : !sending.Wait(-1))
			{
				Debug.Error("Mail to {0} timed out", to);
				return false;
			}
			var result = sending.Result;
			if (result.Error != null || result.StatusCode != 200)
			{
				Debug.Error("Mail to {0} not sent: {1}", to, result.Error?.Message ?? result.Result);
				return false;
			}
			return true;
		}
	}
}
