using System;

namespace Pelvedor
{
	/// <summary>
	/// A screen opened from the side menu that lays itself out beside it.
	/// </summary>
	internal interface IXMenuViewController
	{
		/// <summary>
		/// The width taken by the menu and its extra area.
		/// </summary>
		nfloat X_AWidth { set; }
	}
}
