/*
 * A UIButton whose normal-state image comes from BaseApplication.BuildIcon for an image path;
 * UpdateButton swaps the image later, and ButtonAction attaches touch-up handlers.
 */
using System;
using ObjCRuntime;
using Foundation;
using UIKit;
using System.Drawing;
namespace Pelvedor
{
	internal class TwitterButton : UIButton
	{
		UIImage image;

		public nfloat Width {
			get {
				return base.Bounds.Width;
			}
		}

		public nfloat Height {
			get {
				return base.Bounds.Height;
			}
		}

		public UIImage Image
		{
			set
			{
				image = value;
			}
		}

		/// <summary>
		/// Each assignment adds another handler; earlier ones stay attached.
		/// </summary>
		public EventHandler ButtonAction { set{ TouchUpInside += value; } }

		public TwitterButton (string ImagePath, bool colorIcon = true)
		{
			UpdateButton (ImagePath, colorIcon);

		}

		internal void UpdateButton (string ImagePath, bool colorIcon)
		{
			image = BaseApplication.BuildIcon ( null, ImagePath, true, colorIcon, "", 0, 0, false, colorIcon ? true : false );
			base.SetImage (image, UIControlState.Normal);
		}
	}
}
