/*
 * A widget, registered as both Reference and GoTo, that stands in for another item. Once it
 * appears, if its item names a target in Reference, it pops itself without animation and navigates
 * to that target; with no target it stays shown.
 */
using System;
using Foundation;

namespace Pelvedor
{
	[Widget("Reference")]
	[Widget("GoTo")]
	[Preserve( AllMembers = true )]
	internal class ReferenceController : WidgetBase
	{
		#region constructors
		public ReferenceController ()
		{
		}

		public ReferenceController (IntPtr ptr) : base (ptr)
		{
		}
		#endregion

		/// <summary>
		/// A reference makes way for the item it names in its Reference property.
		/// </summary>
		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);
			var reference = ApplicationItem == null ? null : ApplicationItem ["Reference"];
			if (string.IsNullOrEmpty (reference))
				return;
			UIManager.Pop (this, false);
			UIManager.NavigateTo (reference);
		}
	}
}
