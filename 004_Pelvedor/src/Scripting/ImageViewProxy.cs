/*
 * Exposes a DWImageView to script code. Value and ImageUrl both set the image address, and Image
 * sets a bitmap directly. Each does nothing when the wrapped view is not a DWImageView.
 */
using Pelvedor.Controls;
using Foundation;
using UIKit;

namespace Pelvedor.Scripting
{
    [Preserve(AllMembers = true)]
    internal partial class ImageViewProxy : ControlProxy
    {
        public ImageViewProxy(object view)
            : base(view)
        {
        }

        public DWImageView ImageView
        {
            get { return View as DWImageView; }
        }

        public override string Value
        {
            set
            {
                // A view of another type makes ImageView null, so the value is dropped instead of
                // throwing.
                if (ImageView == null) {
                    return;
                }
                ImageView.ImageUrl = value;
            }
        }

        public UIImage Image
        {
            set
            {
                if (ImageView == null)
                {
                    return;
                }
                ImageView.Image = value;
            }
        }

        public string ImageUrl
        {
            set
            {
                if (ImageView == null)
                {
                    return;
                }
                ImageView.ImageUrl = value;
            }
        }
    }
}
