// Stand-in of the iOS SDK: the image picker of a device without a camera: the camera source is not available,
// the photo library is. A picker made anyway keeps its source and shows an empty screen; it ends when it is
// told the user's choice (FinishedPickingMedia or Canceled).
using System;
using Foundation;

namespace UIKit
{
	public enum UIImagePickerControllerSourceType : long
	{
		PhotoLibrary,
		Camera,
		SavedPhotosAlbum
	}

	public class UIImagePickerMediaPickedEventArgs : EventArgs
	{
		public UIImagePickerMediaPickedEventArgs (UIImage originalImage) { OriginalImage = originalImage; }
		public UIImage OriginalImage { get; }
	}

	public class UIImagePickerController : UINavigationController
	{
		public static bool IsSourceTypeAvailable (UIImagePickerControllerSourceType sourceType) =>
			sourceType != UIImagePickerControllerSourceType.Camera;

		public virtual UIImagePickerControllerSourceType SourceType { get; set; }

		public event EventHandler<UIImagePickerMediaPickedEventArgs> FinishedPickingMedia;
		public event EventHandler Canceled;

		/// <summary>Ends the picker with the picked image, or cancels it for null (stand-in only: the user's choice).</summary>
		public void Finish (UIImage image)
		{
			if (image != null)
				FinishedPickingMedia?.Invoke (this, new UIImagePickerMediaPickedEventArgs (image));
			else
				Canceled?.Invoke (this, EventArgs.Empty);
		}

		public static bool SourceTypeAvailable (UIImagePickerControllerSourceType sourceType) => IsSourceTypeAvailable (sourceType);

		/// <summary>The media types of a source: images, or null for a source the device lacks (the camera).</summary>
		public static string[] AvailableMediaTypes (UIImagePickerControllerSourceType sourceType) =>
			IsSourceTypeAvailable (sourceType) ? new [] { "public.image" } : null;

		public virtual string[] MediaTypes { get; set; }
		public virtual UIImagePickerControllerCameraDevice CameraDevice { get; set; }
		public virtual UIImagePickerControllerCameraCaptureMode CameraCaptureMode { get; set; }
	}
}
