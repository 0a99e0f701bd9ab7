/*
 * A WKWebView subclass that takes part in the app's layout, theming, data-binding and
 * event-unwiring contracts by implementing their interfaces. Its layout parameters live in the
 * private _layout field, which is reachable only through the explicit IDWLayout.Layout property,
 * while DeclaredSize holds an optional size. Callers configure it through set-only properties
 * (colors, fonts, binding, value and URL callbacks) and hand it markup through the LoadHtml
 * methods, and it offers the DocumentReady, LoadError and OnHeightCalculated events for
 * subscribers.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using MitaDex;
using Foundation;
using Newtonsoft.Json;
using ObjCRuntime;
using UIKit;
using WebKit;

namespace Pelvedor
{
	internal class DWWebView : WKWebView, ICanUnwireEvents, IApplyTheme, ILayoutTemplateControl, IDWLayout
	{
		#region Constants and variables

		private string _body = "";
		

		private IControlDataBinding _binding;
		private CanOpenUrlInWebview2Delegate _canOpenUrlAction;

		private bool _forceLoad = false;
		private bool _loadingHtmlStyled;
		

		private Action<string> _openUrlAction;
		
		private string _pagewidth = "";
		/// <summary>
		/// Write-only: there is no getter, so a color given here cannot be read back from this
		/// view; the other style and behavior properties below follow the same pattern.
		/// </summary>
		public UIKit.UIColor TextColor { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		public UIKit.UIColor LinkColor { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		public UIKit.UIFont Font { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		public UIKit.UIFont FontBold { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		public UIKit.UIFont FontH1 { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		internal UIDataDetectorType DataDetectorTypes { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		internal bool AllowsInlineMediaPlayback { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		internal bool ScalesPageToFit { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		internal bool DisableTextNextToImage { [MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			} }

		/// <summary>
		/// Static, so a single value is shared by every instance; any code may read it, but only
		/// code inside DWWebView can replace it.
		/// </summary>
		public static WKWebViewConfiguration DefaultConfiguration { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			private set; }

		/// <summary>
		/// Backing store for IDWLayout.Layout below; its getter returns exactly what its setter
		/// last stored.
		/// </summary>
		DWLayoutParam _layout;

		/// <summary>
		/// Implemented explicitly, so the layout is visible only through an IDWLayout reference,
		/// not as a member of DWWebView itself.
		/// </summary>
		DWLayoutParam IDWLayout.Layout { [MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _layout;
			}
			set
			{
				_layout = value;
			} }

		/// <summary>
		/// Nullable, so it stays null until a caller assigns a size, which keeps "no declared size"
		/// apart from a zero size.
		/// </summary>
		public AMSize? DeclaredSize { get; set; }

		#endregion

		#region Events

		public event EventHandler DocumentReady;
		public event EventHandler LoadError;
		/// <summary>
		/// Subscribers receive the height directly as a float instead of through an EventArgs
		/// object.
		/// </summary>
		public event Action<float> OnHeightCalculated;

		#endregion

		#region  Constructors and Destructors

		/// <summary>
		/// As a static constructor it runs once, before the type is first used, for example before
		/// DefaultConfiguration is first read.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static DWWebView()
		{
		}

		#endregion

		#region Public Methods and Operators

		/// <summary>
		/// Evaluates the javascript.
		/// </summary>
		/// <param name="javascript">The javascript.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void EvaluateJavascript(string javascript) {}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void CalculateWebviewHeight() {}
		
		/// <param name="disposing">If set to <c>true</c> disposing.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
		}

		#endregion

		#region Explicit Interface Methods

		/// <summary>
		/// Explicit implementation: it can be called only through an ICanUnwireEvents reference.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void ICanUnwireEvents.DoUnwireEvents()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Set-only, like Value and the two URL callback properties below, so callers can assign
		/// these but not read them back.
		/// </summary>
		public IControlDataBinding Binding
		{

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {}
		}

		public object Value
		{

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {}
		}

		public CanOpenUrlInWebview2Delegate CanOpenUrlAction
		{

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public Action<string> OpenUrlAction
		{

			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Initialize()
		{
		}

		/// <summary>
		/// HandleReleaseMusic the specified obj.
		/// </summary>
		/// <param name="obj">Notification.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleReleaseMusic(NSNotification obj)
		{
		}

		/// <summary>
		/// Its (object, EventArgs) signature matches EventHandler, so it can be subscribed to
		/// events such as DocumentReady.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CalculateHeightOnFinishedLoading(object sender, EventArgs e){}

		/// <summary>
		/// Loads the content of the HTML.
		/// </summary>
		/// <param name="html">The html.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadHtml(string html)
		{
		}

		/// <summary>
		/// Loadn the HTML with default styling.
		/// </summary>
		/// <param name="html">The html.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadHtmlWithStyling(string html)
		{
		}

		/// <summary>
		/// Loadn the HTML with default styling.
		/// When foreLoad is true then a already present javascript flag will be overriden with true
		/// </summary>
		/// <param name="html">The html.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadHtmlWithStyling(string html, bool forceLoad)
		{
		}

		/// <summary>
		/// Loadn the HTML without default styling.
		/// </summary>
		/// <param name="html">The html.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LoadHtmlWithoutStyling(string html)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ApplyTheme()
		{
		}

		/// <summary>
		/// The (NSObject, NSError) shape matches the completion handler that
		/// WKWebView.EvaluateJavaScript takes, so this method can be passed to it directly.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnJavascriptEvaluated(Foundation.NSObject r, Foundation.NSError e)
		{
		}

		/// <summary>
		/// Has the same completion-handler shape as OnJavascriptEvaluated, so it can be used as a
		/// separate callback when a script's result is wanted as a height.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnHeightEvaluated(NSObject result, NSError error)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnLoadFinished(object s, EventArgs e)
		{
		}

		/// <summary>
		/// Takes an NSObservedChange, the argument that Foundation key-value observation callbacks
		/// receive.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void OnContentSizeChanged(Foundation.NSObservedChange change)
		{
		}

		#endregion
	}
}
