// Stand-in of the iOS SDK: which camera an image picker uses.
namespace UIKit
{
	public enum UIImagePickerControllerCameraDevice : long
	{
		Rear,
		Front
	}
}
