using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A part of a screen, known by the key of the settings it shows.
	/// </summary>
	internal class ControllerView : UIView
	{
		internal string ReferenceKey { get; set; }
	}
}
