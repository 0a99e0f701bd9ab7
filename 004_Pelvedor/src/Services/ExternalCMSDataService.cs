using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Foundation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using Pelvedor.DataModel;

namespace Pelvedor.Services
{
	/// <summary>
	/// Kept for the whole app lifetime as a single instance, so the owned cache is never disposed.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "No need to dipose, it's a singleton.")]
	[Preserve(AllMembers = true)]
	class ExternalCMSDataService : IExternalCMSDataService
	{
		private readonly IApplicationService applicationService;
		private readonly IWebWorkerService webWorkerService;

		/// <summary>
		/// Accepts only a bare attribute name with no row index, buffer count or token path.
		/// </summary>
		static readonly Regex strictXmlAttributeRegex = new Regex("^(?<name>[a-z0-9_:-]+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		/// <summary>
		/// Parses an XML path such as "+item[3].title": an optional leading plus, a name, then
		/// either a bracketed row number, row variable or XPath, or a caret buffer count, then an
		/// optional dot path.
		/// </summary>
		static readonly Regex xmlAttributeRegex = new Regex(@"^(\+)?((?<name>[a-z0-9_:-]+)((\[((?<variableRowNumberValue>\d+)|(?<rowNumber>[^\]]+)|(?<xPath>#[A-Z0-9_-]+[^\]]+)|(?<xPath>/[A-Z0-9_\#=""/-]+[^\]]+))\])?|\^(?<numberOfRowsToBuffer>\d+))?)(\.((?<expanded>\+)|)(?<xmlTokenPath>[A-Z0-9_-]+))?$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		/// <summary>
		/// JSON form of the same grammar; brackets may also hold "*" and the token path may contain
		/// any character except "[", "^" and "+".
		/// </summary>
		static readonly Regex jsonpRegex = new Regex(@"^(\+)?((?<name>[^\[\^\.\+]+)((\[((?<variableRowNumberValue>\d+)|\*|(?<rowNumber>[^\]]+)|(?<xPath>[^/#]?[#/][^\]]+))\])?|\^(?<numberOfRowsToBuffer>\d+))?)(\.((?<expanded>\+)|)(?<jsonTokenPath>[^\[\^\+]+))?$", RegexOptions.Compiled);
		/// <summary>
		/// Same pattern as the JSON one, kept as a separate instance.
		/// </summary>
		static readonly Regex illegalJsonTokenPathRegex = new Regex(@"^(\+)?((?<name>[^\[\^\.\+]+)((\[((?<variableRowNumberValue>\d+)|\*|(?<rowNumber>[^\]]+)|(?<xPath>[^/#]?[#/][^\]]+))\])?|\^(?<numberOfRowsToBuffer>\d+))?)(\.((?<expanded>\+)|)(?<jsonTokenPath>[^\[\^\+]+))?$", RegexOptions.Compiled);
		/// <summary>
		/// Holds parsed data sets keyed by string.
		/// </summary>
		Cache<string, DataSet> cache;
		/// <summary>
		/// The last result of each web service, by its local file path.
		/// </summary>
		readonly Dictionary<string, DataSet> results = new Dictionary<string, DataSet>();
		readonly HashSet<string> pendingRequests = new HashSet<string>();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExternalCMSDataService(IApplicationService applicationService, IWebWorkerService webWorkerService)
		{
			this.applicationService = applicationService;
			// Subscribed for the lifetime of the service; nothing shown unsubscribes.
			this.applicationService.CurrentApplicationChanged += HandleApplicationChanged;
			this.webWorkerService = webWorkerService;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GenerateReusableUniqueIds(CMSList cmsList)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SearchKeys(IEnumerable<ApplicationItem> list, List<Guid> found)
		{
		}

		/// <summary>
		/// Appends the output of a webservice call to a list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AppendResultToCMSData(DataSet input, AMWebservice webservice, bool clearOldData = true)
		{
		}

		/// <summary>
		/// Gets the next page for the web service.
		/// </summary>
		/// <param name="webService">The web service.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void GetNextPageForWebService(AMWebservice webService)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataSet Execute(AMWebservice webservice)
		{
			return Execute(webservice, false);
		}

		/// <summary>
		/// Calls the web service and returns its answer as a DataSet; without forceUpdate an
		/// earlier answer (kept in memory or in the local file) is returned instead. Null when the
		/// call fails or one for the same web service is still running.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataSet Execute(AMWebservice webservice, bool forceUpdate)
		{
			if (webservice == null)
				return null;
			var key = GetLocalFilePath(webservice);
			DataSet data;
			lock (pendingRequests)
			{
				if (!forceUpdate && !webservice.DisableCaching)
				{
					if (results.TryGetValue(key, out data))
						return data;
					if (System.IO.File.Exists(key))
					{
						data = ConvertWebServiceResultToDataSet(webservice, System.IO.File.ReadAllText(key));
						webservice.GetResponse?.Invoke(new ExternalWebCall { ResultData = data }, webservice.ParameterValues);
						results[key] = data;
						return data;
					}
				}
				if (!pendingRequests.Add(key))
					return null;
			}
			try
			{
				// A required input parameter without a value refuses the run.
				if (!webservice.ValidateInputParameters())
				{
					webservice.FireOnInvalidInputParameters();
					return null;
				}
				webservice.FireOnPreExecute();
				// The input parameters go in the query string; a call that sends (POST, PUT ...)
				// sends them as its form body.
				var url = new UriBuilder(webservice.Url);
				var call = new ExternalWebCall { HttpMethod = webservice.HttpMethod };
				if (webservice.HttpMethod == Environment.DataProviderMethod.GET)
					webservice.ProcessQueryStringParameters(url, webservice.InputParameters);
				else
					call.Body = FormBody(webservice);
				call.Url = url.Uri.AbsoluteUri;
				webservice.GetRequest?.Invoke(call, webservice.ParameterValues);
				var result = webWorkerService.Execute(call);
				if (result.Error == null && result.StatusCode >= 400)
					result.Error = new System.Net.WebException("The web service answered " + result.StatusCode + ": " + result.Result);
				if (result.Error != null)
				{
					webservice.FireOnFailed(result.Error);
					return null;
				}
				data = ConvertWebServiceResultToDataSet(webservice, result.Result);
				call.ResultData = data;
				webservice.GetResponse?.Invoke(call, webservice.ParameterValues);
				// No longer pending once answered, so a listener may run the web service again.
				lock (pendingRequests)
				{
					results[key] = data;
					pendingRequests.Remove(key);
				}
				if (!webservice.DisableCaching)
				{
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(key));
					System.IO.File.WriteAllText(key, result.Result ?? string.Empty);
				}
				webservice.DataSet = data;
				webservice.FireOnSuccess(data);
				return data;
			}
			catch (Exception ex)
			{
				webservice.FireOnFailed(ex);
				return null;
			}
			finally
			{
				lock (pendingRequests)
					pendingRequests.Remove(key);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsWebServiceRequestPending(AMWebservice webservice)
		{
			if (webservice == null)
				return false;
			lock (pendingRequests)
				return pendingRequests.Contains(GetLocalFilePath(webservice));
		}

		/// <summary>
		/// The file the web service's last answer is kept in, named after the web service.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetLocalFilePath(AMWebservice webservice)
		{
			var name = webservice.Name;
			if (string.IsNullOrEmpty(name))
				name = ((uint)(webservice.Url ?? string.Empty).GetHashCode()).ToString("x8");
			foreach (var c in System.IO.Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			return System.IO.Path.Combine(ContextService.Context.CacheLocation, "Webservices", name + ".data");
		}

		/// <summary>
		/// The input parameters as form fields: name=value joined by "&amp;", escaped.
		/// </summary>
		static string FormBody(AMWebservice webservice)
		{
			return string.Join("&", webservice.InputParameters.Select(parameter => Uri.EscapeDataString(parameter.Name) + "=" + Uri.EscapeDataString(Convert.ToString(parameter.Value ?? string.Empty, System.Globalization.CultureInfo.InvariantCulture))));
		}

		/// <summary>
		/// An answer that starts with "&lt;" is read as XML, any other as JSON; an empty one, or
		/// the plain acknowledgement of a call that sends (e.g. "OK"), gives an empty DataSet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataSet ConvertWebServiceResultToDataSet(AMWebservice webservice, string result)
		{
			var text = result == null ? string.Empty : result.Trim();
			if (text.Length == 0 || webservice.HttpMethod != Environment.DataProviderMethod.GET && !text.StartsWith("<", StringComparison.Ordinal) && !text.StartsWith("{", StringComparison.Ordinal) && !text.StartsWith("[", StringComparison.Ordinal))
				return new DataSet();
			if (text.StartsWith("<", StringComparison.Ordinal))
				return ConvertXmlToDataSet(webservice, System.Xml.Linq.XDocument.Parse(text));
			return ConvertJsonToDataSet(webservice, JToken.Parse(text));
		}

		/// <summary>
		/// One table named after the web service: a row for each object of an array (or for the
		/// one object), a column for each property; other values go into a "value" column.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataSet ConvertJsonToDataSet(AMWebservice webservice, JToken jsonObject)
		{
			var dataSet = new DataSet();
			var table = dataSet.Tables.Add(string.IsNullOrEmpty(webservice?.Name) ? "result" : webservice.Name);
			if (jsonObject == null)
				return dataSet;
			// A page of a paged list (an object holding its rows in "items") gives a row for each.
			if (jsonObject is JObject && jsonObject["items"] is JArray)
				jsonObject = jsonObject["items"];
			var items = jsonObject is JArray ? (IEnumerable<JToken>)jsonObject : new[] { jsonObject };
			foreach (var item in items)
			{
				var row = table.NewRow();
				var obj = item as JObject;
				if (obj != null)
				{
					foreach (var property in obj.Properties())
					{
						if (!table.Columns.Contains(property.Name))
							table.Columns.Add(property.Name, typeof(string));
						row[property.Name] = property.Value.Type == JTokenType.Null ? DBNull.Value
							: property.Value is JValue ? ((JValue)property.Value).ToString(System.Globalization.CultureInfo.InvariantCulture)
							: property.Value.ToString(Formatting.None);
					}
				}
				else
				{
					if (!table.Columns.Contains("value"))
						table.Columns.Add("value", typeof(string));
					row["value"] = item is JValue ? ((JValue)item).ToString(System.Globalization.CultureInfo.InvariantCulture) : item.ToString(Formatting.None);
				}
				table.Rows.Add(row);
			}
			return dataSet;
		}

		/// <summary>
		/// The XML read as DataSet.ReadXml reads it, inferring the tables.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataSet ConvertXmlToDataSet(AMWebservice webservice, System.Xml.Linq.XDocument xml)
		{
			var dataSet = new DataSet();
			if (xml == null || xml.Root == null)
				return dataSet;
			using (var reader = xml.CreateReader())
				dataSet.ReadXml(reader, XmlReadMode.InferSchema);
			return dataSet;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PerformWebCall(AMWebservice webservice)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleApplicationChanged(object sender, ApplicationChangedEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessToken(int tokenIndex, string[] tokens, JToken currentItem, List<JToken> containers)
		{
		}
		
		/// <summary>
		/// Attaches the service provider for a web service call.
		/// </summary>
		/// <param name="webservice">The web service.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AttachServiceProvider(AMWebservice webservice, out bool canContinue)
		{
			// Callers must treat the default as not able to continue until a provider has been
			// attached.
			canContinue = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetupCustomServiceProvider(AMWebservice webservice)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetupOAuth1ServiceProvider(AMWebservice webservice, OAuth1ServiceProvider oauth1ServiceProvider, bool presentLoginWindog = false)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetupOAuth2ServiceProvider(AMWebservice webservice, OAuth2ServiceProvider oauth2ServiceProvider, bool presentLoginWindow = false)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetupStaticLoginServiceProvider(AMWebservice webservice)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetupBasicAuthServiceProvider(AMWebservice webservice)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleWebserviceRequestCompleted(object sender, CacheRequestCompletedEventArgs<string> e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleWebServiceNextPageRequestCompleted(object sender, CacheRequestCompletedEventArgs<string> e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleWebServiceNextPageRequestFailed(object sender, CacheRequestCompletedEventArgs<string> e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleWebserviceRequestFailed(object sender, CacheRequestCompletedEventArgs<string> e)
		{
		}
	}
}
