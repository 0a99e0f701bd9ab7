using System;
using System.Collections.Generic;
using System.Data;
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExternalCMSDataService(IApplicationService applicationService, IWebWorkerService webWorkerService)
		{
			this.applicationService = applicationService;
			// Subscribed for the lifetime of the service; nothing shown unsubscribes.
			this.applicationService.ApplicationChanged += HandleApplicationChanged;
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
