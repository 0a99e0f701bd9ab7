// Stand-in of the iOS SDK: whether an image picker's camera takes photos or video.
namespace UIKit
{
	public enum UIImagePickerControllerCameraCaptureMode : long
	{
		Photo,
		Video
	}
}
