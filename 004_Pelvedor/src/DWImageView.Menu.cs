using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Showing an image of the app by its id, and fading it in.
	/// </summary>
	public partial class DWImageView
	{
		string id;

		/// <summary>
		/// The id of the app image shown; the image is read from the bundle, and a missing one shows
		/// nothing.
		/// </summary>
		internal string Id
		{
			get { return id; }
			set
			{
				id = value;
				Image = string.IsNullOrEmpty(value) ? null : UIImage.FromBundle(value);
			}
		}

		/// <summary>
		/// Shows the view from transparent to opaque over the given seconds.
		/// </summary>
		internal void FadeIn(float duration)
		{
			Alpha = 0;
			UIView.Animate(duration, () => Alpha = 1);
		}
	}
}
