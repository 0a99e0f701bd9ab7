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
	}
}
