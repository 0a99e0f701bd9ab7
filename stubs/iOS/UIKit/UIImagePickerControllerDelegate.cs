// Stand-in of the iOS SDK: the delegate an image picker tells of the picked image.
using Foundation;

namespace UIKit
{
	public class UIImagePickerControllerDelegate : NSObject
	{
		public virtual void FinishedPickingImage (UIImagePickerController picker, UIImage image, NSDictionary editingInfo) { }
	}
}
