namespace Pelvedor
{
    using System;

    using Foundation;

    using ObjCRuntime;

    using UIKit;

    /// <summary>
    /// UIImageView Animation extensions
    /// </summary>
    static class ImageExtensions
    {
        /// <summary>
        /// Assing an image to a view
        /// </summary>
        internal static void AssignImage(this UIImageView imageViewInstance, UIImage image)
        {
            if (imageViewInstance == null)
                throw new ArgumentNullException("imageViewInstance can't be null");
            // Re-enters on the main thread, because UIKit views may only be changed there.
            if (!NSThread.Current.IsMainThread)
            {
                imageViewInstance.InvokeOnMainThread(() => { imageViewInstance.AssignImage(image); });
            }
            else
            {
                imageViewInstance.Image = image;
            }
        }

        /// <summary>
        /// Assign an image to a view with an animation
        /// </summary>
        internal static void AssignImageWithAnimation(this UIImageView imageViewInstance, UIImage image, UIViewAnimationOptions animation, double duration = 0.1)
        {
            if (imageViewInstance == null)
            {
                throw new ArgumentNullException("imageViewInstance can't be null");
            }
            // A transition needs a container view. Without a superview, the image is set straight
            // away with no animation.
            if (imageViewInstance.Superview == null)
            {
                imageViewInstance.AssignImage(image);
                return;
            }

            if (!NSThread.Current.IsMainThread)
            {
                imageViewInstance.InvokeOnMainThread(() => AssignImageWithAnimation(imageViewInstance, image, animation, duration));
            }
            else
            {
                // The transition animates the superview, so its other subviews take part in the
                // same animation.
                UIView.Transition(
                    imageViewInstance.Superview,
                    duration,
                    animation,
                    () => imageViewInstance.Image = image,
                    null);
            }
        }

        /// <summary>
        /// Shows the image of the name or address (an album's cover) whole in the view.
        /// </summary>
        internal static void SetAlbumImage(this UIImageView imageViewInstance, string image)
        {
            imageViewInstance.ContentMode = UIViewContentMode.ScaleAspectFit;
            imageViewInstance.LoadForWidget(image);
        }

        /// <summary>
        /// Shows the image of the name or address (an image id comes from the backend).
        /// </summary>
        internal static void LoadForWidget(this UIImageView imageViewInstance, string image)
        {
            imageViewInstance.Image = string.IsNullOrEmpty(image) ? null : AppDelegate.AppImageCache[image];
        }

        /// <summary>
        /// Whether the name is one of the app's own default images (a "default" image of the
        /// bundle) rather than an image of the content.
        /// </summary>
        internal static bool IsDefaultImage(this string image)
        {
            return image != null && System.IO.Path.GetFileName(image).StartsWith("default", StringComparison.OrdinalIgnoreCase);
        }
    }
}
