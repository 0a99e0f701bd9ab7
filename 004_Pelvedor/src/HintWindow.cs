/*
 * Tracks the open hint view in the static ActiveHint, and handles the photo action sheet by
 * opening an image picker. FotoActionsheetDelegate builds a DWImagePickerDelegate from the
 * caller's image callback and its own LibraryButtonPressed, so the action sheet and the picker
 * both tell the host controller to recompute its height. Clicked maps the button index to a picker
 * source and reports a code to onClick before the picker is presented.
 */
using System;
using UIKit;
using Foundation;
using CoreGraphics;
using ObjCRuntime;
using Pelvedor.Scripting;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	static class HintWindow
	{
		internal static UIView ActiveHint;

		internal const string SettingName = "user.dontshowHint5";

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void HideIfNeeded ()
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void ResetHint ()
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void ForceHide (bool animated)
		{
			// ActiveHint is cleared before the view is disposed. Anything reached during
			// RemoveAndDispose therefore already sees no active hint, and a second call does
			// nothing.
			if (ActiveHint != null) {
				UIView hint = ActiveHint;
				ActiveHint = null;
				hint.RemoveAndDispose ();
			}
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void Popup (bool animated)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void Popup (bool animated, string itemtemplate, string settingKey = null)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		internal static void Popup (bool animated, string itemtemplate, CGPoint arrowPosition, string settingKey = null)
		{
		}
	}

	internal class FotoActionsheetDelegate : UIActionSheetDelegate
	{
		private Action<int> onClick;
		private UIViewController hostingController;
		private DWImagePickerDelegate imagePickerDelegate;
		private UIImagePickerController imagePicker;

		[MethodImpl (MethodImplOptions.NoInlining)]
		public FotoActionsheetDelegate (UIViewController host, Action<UIImage, string> callback, Action<int> onClick, bool allowCropping) : base ()
		{
			this.hostingController = host;
			this.imagePickerDelegate = new DWImagePickerDelegate (callback, LibraryButtonPressed, allowCropping);
			this.onClick = onClick;
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void Canceled (UIActionSheet actionSheet)
		{
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		public override void Clicked (UIActionSheet actionSheet, nint buttonIndex)
		{
			// The picker starts on the saved photos album with every media type that source
			// offers. The index checks below may change the source.
			imagePicker = new UIImagePickerController 
			{
				SourceType = UIImagePickerControllerSourceType.SavedPhotosAlbum,
				ModalPresentationStyle = UIModalPresentationStyle.CurrentContext,
				Delegate = imagePickerDelegate,
				MediaTypes = UIImagePickerController.AvailableMediaTypes (UIImagePickerControllerSourceType.SavedPhotosAlbum)

			};

			// Index 1 opens the whole photo library and reports 0 to onClick.
			if (buttonIndex == 1) {
				imagePicker.SourceType = UIImagePickerControllerSourceType.PhotoLibrary;
				if (this.onClick != null)
					this.onClick (0);
			}

			// Index 0 opens the rear camera in photo mode and reports 1, so the codes are not the
			// button indices: button 0 gives 1 and button 1 gives 0.
			if (buttonIndex == 0) {
				if (this.onClick != null) {
					this.onClick (1);
				}
				imagePicker.CameraDevice = UIImagePickerControllerCameraDevice.Rear;
				imagePicker.SourceType = UIImagePickerControllerSourceType.Camera;
				imagePicker.CameraCaptureMode = UIImagePickerControllerCameraCaptureMode.Photo;
			}

			// Index 2 reports -2 and presents no picker.
			if (buttonIndex == 2) {
				if (this.onClick != null)
					this.onClick (-2);
			}

			// Every index except 2 presents the picker. Indices above 2 keep the saved photos
			// album source and call no onClick.
			if (buttonIndex != 2) 
			{
				// The picker is presented from the host's navigation controller, so the host must
				// be inside one.
				this.hostingController.NavigationController.PresentViewController (imagePicker, true, null);
			}

			// Runs for every index, including 2.
			hostingController.HeightChanged();
			imagePicker.Dispose ();
		}

		[MethodImpl (MethodImplOptions.NoInlining)]
		private void LibraryButtonPressed ()
		{
			hostingController.HeightChanged ();
		}
	}
}
