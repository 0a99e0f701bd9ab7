using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using Pelvedor.Services;
using Pelvedor.SollevanUsage;

namespace Pelvedor
{
	/// <summary>
	/// Preserve stops the iOS linker from removing members that are only reached by reflection.
	/// </summary>
	[Foundation.Preserve(AllMembers = true)]
	class PelvedorUsageService : IPelvedorUsageService, ICommandMethodLibrary
	{
		protected UsageWebService client;

		/// <summary>
		/// The usage server Start was given; without one, Post goes to the usage address of the
		/// running application.
		/// </summary>
		string url;

		public void HandleTransferProgress(int current, int total, int bps, bool reading)
		{
		}

		public event TransferProgressDelegate Transfer;

		public event ProgressCallback Progress;

		public ApplicationInfo CurrentEnterprise {
			get { return ApplicationInfo.Current; }
		}

		/// <summary>
		/// Posts the request (entity, kind, id, parameters, page) and reads the answer, a JSON
		/// data set; null when the server gives none.
		/// </summary>
		public DataSet ExecuteCMSRequestSync(string id, System.Collections.Generic.Dictionary<string, string> parameters, Microsoft.Xrm.Sdk.Query.CMSRequestFetchKind kind, string entityName, Microsoft.Xrm.Sdk.Query.PagingInfo paging, bool includeEmpty) {
			var request = Newtonsoft.Json.JsonConvert.SerializeObject(new { entity = entityName, kind = kind.ToString(), id, parameters, page = paging == null ? 0 : paging.PageNumber, includeEmpty });
			string answer = null;
			using (var done = new ManualResetEvent(false)) {
				Post(request, (success, text, response) => { answer = success ? text : null; done.Set(); });
				done.WaitOne();
			}
			return string.IsNullOrEmpty(answer) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(answer);
		}

		public string GetCacheConnection() {
			return ContextService.Context.CacheLocation;
		}

		public void Start(string url) {
			this.url = url;
			client = new UsageWebService(url);
		}

		/// <summary>
		/// Posts the JSON on the thread pool; onCompleted gets whether the server answered 2xx, the
		/// answer's text (or why there is none) and the NSHttpUrlResponse with the status code
		/// (null when no server answered).
		/// </summary>
		public void Post(string jsonString, Action<bool, string, object> onCompleted) {
			var address = url ?? ContextService.Context.ApplicationUsageUrl;
			if (string.IsNullOrEmpty(address)) {
				if (onCompleted != null)
					onCompleted(false, "No usage server", null);
				return;
			}
			ThreadPool.QueueUserWorkItem(delegate {
				bool success = false;
				string text;
				Foundation.NSHttpUrlResponse response = null;
				try {
					var request = (HttpWebRequest)WebRequest.Create(address);
					request.Method = "POST";
					request.ContentType = "application/json";
					var body = Encoding.UTF8.GetBytes(jsonString ?? string.Empty);
					using (var stream = request.GetRequestStream())
						stream.Write(body, 0, body.Length);
					using (var answer = (HttpWebResponse)request.GetResponse()) {
						response = Answer(answer, out text);
						success = (int)answer.StatusCode >= 200 && (int)answer.StatusCode < 300;
					}
				} catch (WebException exc) when (exc.Response is HttpWebResponse) {
					using (var answer = (HttpWebResponse)exc.Response)
						response = Answer(answer, out text);
				} catch (Exception exc) {
					text = exc.Message;
				}
				if (onCompleted != null)
					onCompleted(success, text, response);
			});
		}

		static Foundation.NSHttpUrlResponse Answer(HttpWebResponse answer, out string text) {
			using (var reader = new StreamReader(answer.GetResponseStream(), Encoding.UTF8))
				text = reader.ReadToEnd();
			return new Foundation.NSHttpUrlResponse {
				StatusCode = (int)answer.StatusCode,
				Url = new Foundation.NSUrl(answer.ResponseUri.ToString()),
				MimeType = answer.ContentType
			};
		}

		public void SaveLikes(Guid applicationId, DataSet changes) {
		}

		public void SaveLogs(Guid applicationId, DataSet changes) {
		}

		/// <summary>
		/// Geo registration takes decimal coordinates while the update takes double, so callers
		/// must convert between the two.
		/// </summary>
		public void NotificationRegisterGeo(decimal latitude, decimal longitude) {
		}

		public void NotificationUpdateGeo(double latitude, double longitude) {
		}

		/// <summary>
		/// Get-only with no initializer, so it stays at the default ExposureLevel unless a
		/// constructor sets it.
		/// </summary>
		public ExposureLevel LevelOfExposure { get; }

		public string Name { get; }

		public void Initialize() {
		}
	}
}
