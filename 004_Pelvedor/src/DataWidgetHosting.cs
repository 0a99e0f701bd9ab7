using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A navigation controller that hosts a data widget, with an information view over it.
	/// </summary>
	internal class DataWidgetHosting : UINavigationController
	{
		/// <summary>
		/// The information view shown over the widget.
		/// </summary>
		internal UIView InfoView { get; set; }

		/// <summary>
		/// Fades the information view out over the duration (seconds).
		/// </summary>
		internal void HideInfoView(float duration)
		{
			var infoView = InfoView;
			if (infoView == null)
				return;
			UIView.Animate(duration, () => infoView.Alpha = 0, () => infoView.Hidden = true);
		}
	}
}
