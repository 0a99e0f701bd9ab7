using Pelvedor.Scripting.Internals;
using Foundation;

namespace Pelvedor.Scripting
{
	[Preserve (AllMembers = true)]	
	internal class WebViewProxy : ControlProxy
	{
		#region Declarations

		string partHtml;

		#endregion

		public WebViewProxy (object view)
			: base (view)
		{
		}

		#region Properties

		public override string Value {
			get {
				return base.Value;
			}
			set {

				base.Value = value;
			}
		}

		#endregion

	

		#region Methods
		/// <summary>
		/// Html is reapplied every time the widget becomes visible.
		/// </summary>
		public override void UpdateVisiblity ()
		{
			// Everytime the widget is supposed to appear or become visible, we reapply the Html.
			base.UpdateVisiblity ();

			Html = partHtml;
		}
		#endregion

		#region Scriptable Properties
		/// <summary>
		/// Write-only; the value is only stored here until the next visibility update.
		/// </summary>
		public string Html {
			set {
				partHtml = value;
			}
		}			
		#endregion
	}
}
