using System;
using CoreGraphics;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A contact form's photo field: a button that picks a photo from the device's library; the
	/// picked photo is its value. Does nothing in script mode.
	/// </summary>
	internal class DWPhotoPicker : UIView, IInputControl
	{
		readonly UIButton button;
		UIImage image;

		public DWPhotoPicker(CFController form, Guid resourceId, CFController.CFFieldIndex fieldIndex, string title, bool script)
			: base(new CGRect(0, 0, 200, 44))
		{
			Form = form;
			ResourceId = resourceId;
			FieldIndex = fieldIndex;
			button = new UIButton(UIButtonType.System) { Frame = Bounds, Enabled = !script };
			button.SetTitle(string.IsNullOrEmpty(title) ? form[fieldIndex] : title, UIControlState.Normal);
			button.TouchUpInside += (sender, e) => PickPhoto();
			AddSubview(button);
		}

		internal CFController Form { get; private set; }

		internal Guid ResourceId { get; private set; }

		internal CFController.CFFieldIndex FieldIndex { get; private set; }

		public object Value
		{
			get { return image; }
		}

		public bool IsRequired { set { } }

		public string DataType { set { } }

		public DataModel.WSInputParameter ParameterBinding { set { } }

		public void Bind()
		{
		}

		public void Reset()
		{
			image = null;
		}

		void PickPhoto()
		{
			if (!UIImagePickerController.IsSourceTypeAvailable(UIImagePickerControllerSourceType.PhotoLibrary))
				return;
			var picker = new UIImagePickerController { SourceType = UIImagePickerControllerSourceType.PhotoLibrary };
			picker.FinishedPickingMedia += (sender, e) =>
			{
				image = e.OriginalImage;
				picker.DismissViewController(true, null);
			};
			picker.Canceled += (sender, e) => picker.DismissViewController(true, null);
			Form.PresentViewController(picker, true, null);
		}

		/// <summary>
		/// A disposed picker forgets its photo.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Reset();
			base.Dispose(disposing);
		}

		IControlDataBinding IInputControl.Binding { get { return null; } }

		Scene IInputControl.Scene { get { return Scene.Of((object)this as UIKit.UIResponder); } }
	}
}
