using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Drawing;
using Foundation;
using UIKit;
using CoreGraphics;
using CoreFoundation;
using System.IO;

using Newtonsoft.Json.Linq;
using AM = Pelvedor.DataModel;
using Pelvedor.DataModel;
using System.Reflection;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// Members are preserved so the linker keeps handlers and members that are only reached at
	/// runtime.
	/// </summary>
	[Preserve(AllMembers = true)]
	class DLGraphControl : DLControl
	{
		UIButton btnSwitchGraphs;

		Action<JObject>	onWebLoadComplete;
		object syncRoot = new object();

		List<DLGraphDataPoint> dataPoints = new List<DLGraphDataPoint>();
		string labelField;
		string dataFieldOne;

		Environment.ChartType currentChartType = Environment.ChartType.Pie;

		protected string pageTemplate;

		private string[] colorPalette = { "#A1CBE1", "#287006", "#4AC242", "#C92127", "#6BBEB6" };

		/// <summary>
		/// Order must match Environment.ChartType, because the picked index is cast straight to
		/// that enum.
		/// </summary>
		string[] chartTypeStrings = new string[] { 
			"Pie chart", 
			"Bar chart", 
			"Line chart" 
		};

		#region Constructors

		internal DLGraphControl(DLSettings settings)
			: base(settings)
		{
		}

		internal DLGraphControl()
		{
		}

		internal DLGraphControl(CGRect frame)
			: base(frame)
		{
		}

		internal DLGraphControl(CGRect frame, DLDataContainer dataContainer)
			: base(frame, dataContainer)
		{
		}

		internal DLGraphControl(IntPtr ptr)
			: base(ptr)
		{
		}

		#endregion

		void HandleSwitchGraphButtonClicked(object sender, EventArgs e)
		{
			// Show an alert view to select a new chart type:
			var sheet = UIAlertController.Create(null, "Change chart type", UIAlertControllerStyle.ActionSheet);
			for (int i = 0; i < chartTypeStrings.Length; i++)
			{
				int index = i;
				sheet.AddAction(UIAlertAction.Create(chartTypeStrings[i], UIAlertActionStyle.Default, action => {
					// The chosen index becomes the chart type, so reordering chartTypeStrings
					// changes which chart is chosen.
					currentChartType = (Environment.ChartType)index;
					// The current callback is passed back in so InjectJavascript keeps running
					// scripts after the page reloads.
					SetupControlInternal(onWebLoadComplete);
					WebView.Reload();
				}));
			}
			NavigationController?.TopViewController?.PresentViewController(sheet, true, null);
		}

		void WebViewLoadError (object sender, EventArgs e)
		{
			Debug.LogError(Services.MessageType.Service, "Could not load page for graph widget");
		}

		void WebViewLoadFinished (object sender, EventArgs e)
		{
			// The sender is assumed to be a WebViewDelegateInterceptor; any other sender throws an
			// InvalidCastException here.
			WebViewDelegateInterceptor intercept = (WebViewDelegateInterceptor)sender;
			if (intercept.DidFinishLoad != null)
				intercept.DidFinishLoad();
		}

		internal override void CleanUp()
		{
			base.CleanUp();
		}

		internal const string SelectedChartTypeProperty = "SelectedChartType";
		internal const string InitialChartProperty = "InitialChart";

		/// <summary>
		/// The global options (title, w2ui) that come with the chart data.
		/// </summary>
		JObject accompaniedDataGresponseContent = new JObject();

		UIWebView webView;

		/// <summary>
		/// The page the chart is drawn in, made on first use to fill the control.
		/// </summary>
		internal UIWebView WebView
		{
			get
			{
				if (webView == null)
				{
					webView = new UIWebView(Bounds);
					webView.AutoresizingMask = UIViewAutoresizing.FlexibleDimensions;
					AddSubview(webView);
				}
				return webView;
			}
		}

		/// <summary>
		/// The setting's value, HTML-decoded; empty when it is not set.
		/// </summary>
		string SafelyDecodeString(string key)
		{
			return System.Net.WebUtility.HtmlDecode(Settings.GetValueOrDefault<string>(key) ?? String.Empty);
		}

		#region Properties

		internal override Environment.DataListView ViewType
		{
			get { return Environment.DataListView.Graph; }
		}

		internal Environment.ChartType ChartType
		{
			get { return Settings.GetValueOrDefault<Environment.ChartType>(SelectedChartTypeProperty); }
		}

		internal string LabelField
		{
			get { return labelField; }
		}

		internal string DataFieldOne
		{
			get { return dataFieldOne; }
		}

		#endregion

		#region DataList Settings

		void ResolveLabelField()
		{
			labelField = SafelyDecodeString(Environment.PropertyDefinitions.Constants.DataListGraphLabelField);
		}

		void ResolveDataFieldOne()
		{
			dataFieldOne = SafelyDecodeString(Environment.PropertyDefinitions.Constants.DataListGraphDataFieldOne);
		}

		#endregion

		/// <summary>
		/// Setup the control for muliple use.
		/// This requires constraints and layout which is only available once the control has been loaded.
		/// </summary>
		protected override void SetupControl()
		{
			// Handlers are added on every setup call, so running setup twice doubles each
			// callback.
			WebView.LoadFinished += WebViewLoadFinished;
			WebView.LoadError += WebViewLoadError;
	
			// Setup graph switch button:
			btnSwitchGraphs = new UIButton(UIButtonType.System);
			btnSwitchGraphs.SetTitle("Change chart type", UIControlState.Normal);
			btnSwitchGraphs.TouchUpInside += HandleSwitchGraphButtonClicked;

			// The chart switch button sits along the bottom of the control.
			btnSwitchGraphs.Frame = new CGRect(0, Bounds.Height - 44, Bounds.Width, 44);
			btnSwitchGraphs.AutoresizingMask = UIViewAutoresizing.FlexibleWidth | UIViewAutoresizing.FlexibleTopMargin;
			AddSubview(btnSwitchGraphs);
		}

		protected override void HandleDataChanged()
		{
			HandleDataChangedInternal();
		}

		private void SwitchGraphType()
		{

		}

		void BuildInitialChart()
		{
			// "InitialChart" is set from server side settings
			string url = Settings.GetValueOrDefault<string>(InitialChartProperty);

			Debug.Log("Building initial graph with url: " + url);

			// NSUrl is built straight from the setting, so a missing or malformed InitialChart
			// gives an unusable request.
			NSUrl urlSafe = new NSUrl(url);
			var request = new NSUrlRequest(urlSafe);
			var delegateInterceptor = new WebViewDelegateInterceptor();

            delegateInterceptor.DidFinishLoad = () => {
				// syncRoot is assigned only in SetupControlInternal, which must run before this
				// callback fires.
				lock (syncRoot)
				{
					// A view with no window is off screen, so the callback and option injection
					// are skipped.
					if (this.WebView.Window != null)
					{
						onWebLoadComplete(accompaniedDataGresponseContent);

						//Need to parse the global options and apply them at the global level after the initial chart has been built
						InvokeOnMainThread(() => ParseAndInjectGlobalOptions(accompaniedDataGresponseContent));
					}
				}
			};

            // The interceptor replaces any delegate set earlier, so only this DidFinishLoad runs.
            WebView.Delegate = delegateInterceptor;
			BringSubviewToFront(WebView);
			WebView.LoadRequest(request);
		}

		void HandleDataChangedInternal()
		{
			try
			{
				// Uses the same lock as the load callback, so data updates and page callbacks do
				// not interleave.
				lock (syncRoot)
				{
					// Check data not null:
					if (DataContainer.Count == 0)
						return;

					// It would be most efficient to iterate over the fields
					// and add a row to each for each data point. However, 
					// there is a bug in Google Graphs that causes the chart
					// to load null values for missing data. So for this reason
					// we add data points one at a time.

					var dataPointOneDataField = DataContainer.DataForColumn ((Environment.PropertyDefinitions.Constants.DataListGraphDataFieldOne));

					// dataPoints starts empty after SetupControlInternal, so this loop does
					// nothing until points are added.
					foreach (DLGraphDataPoint dataPoint in dataPoints)
					{
						// Data point one:
						if (dataPointOneDataField != null)
						{
							// A fresh id is made for each point, so every SetValue call is keyed
							// separately.
							var guid = Guid.NewGuid().ToString();
							dataPoint.SetValue(
								dataPointOneDataField.Max(d => {
									// Values that do not parse count as 0, so the max is never
									// below 0 when any row exists; for "3", "x", "12" it is 12.
									long v; return long.TryParse(Convert.ToString(d), out v) ? v : 0L; 
								}

							), guid);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Failures are logged and swallowed, so the chart keeps its previous data.
				Debug.LogError(Services.MessageType.Service, "{0}", e);
			}
		}

		/// <summary>
		/// Inject settings into the web view
		/// </summary>
		void SetupControlInternal(Action<JObject> onLoadComplete)
		{
			dataPoints = new List<DLGraphDataPoint>();

			// Build data parameters:
			ResolveLabelField();
			ResolveDataFieldOne();

			Type type = this.GetType();

			// The resource name is namespace plus ".Resources.ChartPage.html"; moving the class to
			// another namespace breaks the lookup.
			using (Stream stream = type.Assembly.GetManifestResourceStream(type.Namespace + ".Resources.ChartPage.html"))
				using (StreamReader sr = new StreamReader(stream))
					pageTemplate = sr.ReadToEnd();

			if (onLoadComplete != null)
				this.onWebLoadComplete = onLoadComplete;
			else
				this.onWebLoadComplete = null;

			// Setting a new lock object lets code already holding the old one run beside code
			// taking the new one.
			syncRoot = new object();
		}

		private void InjectJavascript (string javascript)
		{
			// EvaluateJavascript must run on the main thread, so the call is marshalled there
			// first.
			InvokeOnMainThread(delegate ()
				{
					lock (syncRoot)
					{
						if (onWebLoadComplete != null && WebView.Window != null)
						{
							WebView.EvaluateJavascript(javascript);
						}
					}
				}
			);
		}

		/// <summary>
		/// Parse the global settings and inject them into the chart
		/// </summary>
		/// <param name="globalOptions">Global settings</param>
		private void ParseAndInjectGlobalOptions(JObject globalOptions)
		{
			try
			{
				JToken title;
				JToken wrappedW2UI;

				// Keys are matched ignoring case; a missing key becomes an empty JSON string.
				if (!globalOptions.TryGetValue ("title", StringComparison.OrdinalIgnoreCase, out title))
					title = new JValue("");

				if (!globalOptions.TryGetValue ("w2ui", StringComparison.OrdinalIgnoreCase, out wrappedW2UI))
					wrappedW2UI = new JValue("");

				// Doubled braces produce literal braces, so the script receives an object literal
				// built from the two tokens.
				string javascript = String.Format(@"changeGlobalSettings({{ {0}, {1} }});",
					wrappedW2UI,
					title
				);

				InjectJavascript(javascript);
			}
			catch (Exception e)
			{
				Debug.LogError(Services.MessageType.Service, "{0}", e);
			}
		}
	}

	/// <summary>
	/// Data point for the graph:
	/// </summary>
	class DLGraphDataPoint : AMObject
	{
		/// <summary>
		/// Data point holding a label and named numeric values.
		/// </summary>
		private Mutex mut;
		private Dictionary<string, double> values;

		internal string Label { get; private set; }

		private string JSValueDefines;

		/// <summary>
		/// Sets the value under the key.
		/// </summary>
		internal void SetValue(double value, string key)
		{
			values[key] = value;
		}

		public DLGraphDataPoint(string label)
		{
			values = new Dictionary<string, double>();
			Label = label;
		}
	}
}
