using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Pelvedor.DataModel;
using Pelvedor.Services;

namespace Pelvedor.UIComponents
{
	/// <summary>
	/// Calls a web service (a GET of its address; a relative one at the portal), keeps its last
	/// answer on the device (Cache/Webservices/{name}.xml) and hands each answer to the service's
	/// next-page listeners; a failure goes to its failure listeners.
	/// </summary>
	internal class WebserviceDataConnector : IContentHarvester
	{
		internal AMWebservice Webservice { get; set; }

		/// <summary>
		/// The tables of the last answer.
		/// </summary>
		public DataSet Data { get; private set; }

		string KeptFile
		{
			get { return Path.Combine(ContextService.Context.CacheLocation, "Webservices", (Webservice.Name ?? "Webservice") + ".xml"); }
		}

		/// <summary>
		/// The answer kept from an earlier call; null when there is none.
		/// </summary>
		internal DataSet Kept
		{
			get
			{
				if (!File.Exists(KeptFile))
					return null;
				var kept = new DataSet();
				kept.ReadXml(KeptFile, XmlReadMode.ReadSchema);
				return kept;
			}
		}

		/// <summary>
		/// Calls the service at its address.
		/// </summary>
		internal void Reverse()
		{
			Reverse(Webservice.Url);
		}

		internal void Reverse(string url)
		{
			try
			{
				var address = Uri.IsWellFormedUriString(url, UriKind.Absolute) ? url : LaunchHelper.PortalUrl + url;
				var result = IoC.ServiceLocator.Get<IWebWorkerService>().Execute(new ExternalWebCall(address, Pelvedor.Environment.DataProviderMethod.GET));
				if (result.StatusCode != 200)
					throw result.Error ?? new Exception(result.Result);
				var bytes = Encoding.UTF8.GetBytes(result.Result ?? string.Empty);
				var data = new DataSet();
				string message = null;
				try
				{
					data.ReadXml(new StringReader(result.Result), XmlReadMode.ReadSchema);
				}
				catch (System.Xml.XmlException)
				{
					message = result.Result;
				}
				Data = data;
				if (message == null)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(KeptFile));
					data.WriteXml(KeptFile, XmlWriteMode.WriteSchema);
				}
				var paging = data.Tables["Paging"];
				Webservice.Next = paging != null && paging.Columns.Contains("Next") && paging.Rows.Count > 0 ? new WebserviceLink(paging.Rows[0]["Next"].ToString()) : null;
				Webservice.FireOnNextPageAvailable(data, bytes, message);
			}
			catch (Exception ex)
			{
				Webservice.FireOnFailed(ex);
			}
		}
	}
}
