/*
 * Turns a tapped image view into a form input bound to a WSInputParameter. A tap opens an action
 * sheet when a camera exists, or the photo picker otherwise. The picked image comes back through
 * DWImagePickerDelegate into HandleCrop, which crops it to a centred square, scales it to the
 * smaller of the allowed width and height, and stores it as a "type"/"data" dictionary of base64
 * JPEG or PNG bytes, optionally gzip-compressed. Value writes to the parameter except while the
 * control is being refreshed from the binding. Validity is shown by a red border and the error
 * message in the placeholder. ParameterBinding must be assigned before the size, required and Bind
 * members are used.
 */
using System;
using System.IO.Compression;
using System.Collections.Generic;
using UIKit;
using Foundation;
using CoreGraphics;
using Pelvedor;
using Pelvedor.DataModel;

namespace Pelvedor
{
	[Preserve(AllMembers = true)]
	internal class DWImagePicker : DWImageView, ILayoutTemplateControl, IInputControl
	{
		static UIImage defaultImage;

		UIImagePickerController imagePicker;
		DWImagePickerDelegate imagePickerDelegate;

		UIPopoverController popOverViewController;
		UIActionSheet actionSheet;
		DWLabel placeHolderLabel;
		CoreGraphics.CGColor originalColor;

		bool borderless = false;
		string text = "";

		// data binding stuff
		Pelvedor.DataModel.WSInputParameter parameterBinding;
		/// <summary>
		/// Set only during UpdateControlFromBinding, so that values arriving from the binding are
		/// not written back to the parameter.
		/// </summary>
		bool updateFromBinding = false;

		/// <summary>
		/// Defaults replaced by the mapping's MaxWidth and MaxHeight. The smaller of the two
		/// becomes the square's edge.
		/// </summary>
		int width = 600;
		int height = 600;
		bool isGZipCompression;
		bool isRequired;
		string dataType;
		IControlDataBinding dataBinding;
		object bindingSource;

		public DWImagePicker (CGRect frame) : base(frame)
		{			
			Setup ();
		}

		public DWImagePicker (IControlDataBinding dataBinding) : base ()
		{			
			Setup ();
			Binding = dataBinding;
		}

		public DWImagePicker (IControlDataBinding dataBinding, CGRect frame) : base(frame)
		{			
			Setup ();
			Binding = dataBinding;
		}

		/// <summary>
		/// No tap recognizer is added here. HandleCrop and UpdatePhoto add one. The placeholder
		/// takes the bounds the view has at creation.
		/// </summary>
		void Setup ()
		{
			ContentMode = UIViewContentMode.ScaleAspectFit;
			imagePickerDelegate = new DWImagePickerDelegate (HandleCrop);
			originalColor = Layer.BorderColor;
			UserInteractionEnabled = true;
			AddSubview (this.placeHolderLabel = new DWLabel {Text = "Tap to pick", Frame = Bounds, TextColor = UIColor.Gray, Font = DWConfig.Instance.GetFontWithKey (DWFontKey.TextHelper), TextAlignment = UITextAlignment.Center});
		}

		/// <summary>
		/// The picker is built once and reused, and on iPad it is wrapped in a popover. Without a
		/// camera the picker opens at once with its default source.
		/// </summary>
		void HandleClick (object sender, EventArgs e)
		{
			if (this.imagePicker == null) {
				this.imagePicker = new UIImagePickerController ();
				if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad) {
					this.popOverViewController = new UIPopoverController (this.imagePicker);
				}
				this.imagePicker.Delegate = this.imagePickerDelegate;
			}
			if (UIImagePickerController.SourceTypeAvailable (UIImagePickerControllerSourceType.Camera)) {
				this.CreateActionSheet ();
			} else {
				if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad) {
					this.popOverViewController.PresentFromRect (this.Frame, this.Superview, UIPopoverArrowDirection.Left, true);
				} else {
					this.Window.RootViewController.PresentViewController (this.imagePicker, true, null);
				}
			}
		}

		/// <summary>
		/// Button indices are 0 Camera, 1 Photo Library, 2 Clear and 3 Cancel, matching
		/// HandleActionSheetAction. The sheet is shown two views up, so the control needs a
		/// superview that itself has one.
		/// </summary>
		void CreateActionSheet ()
		{
			actionSheet = new UIActionSheet ();
			actionSheet.Title = ("Select Image");
			actionSheet.Delegate = new DWActionSheetDelegate { OnDismissed = HandleActionSheetAction };
			actionSheet.AddButton ("Camera");
			actionSheet.AddButton ("Photo Library");
			actionSheet.AddButton ("Clear");
			actionSheet.AddButton ("Cancel");
			actionSheet.CancelButtonIndex = 3;
			actionSheet.ShowInView (Superview.Superview);
		}

		/// <summary>
		/// Index 3 (Cancel) and above do nothing. Clear returns after clearing. Camera and library
		/// clear the current image first, then present the picker.
		/// </summary>
		void HandleActionSheetAction (UIActionSheet actionSheet, nint buttonIndex)
		{
			this.actionSheet = null;
			if (buttonIndex < 3) {
				if (buttonIndex == 0) {
					this.imagePicker.SourceType = UIImagePickerControllerSourceType.Camera;
				} else if (buttonIndex == 1) {
					this.imagePicker.SourceType = UIImagePickerControllerSourceType.PhotoLibrary;
				} else if (buttonIndex == 2) {
					// remove the picture.
					this.Clear ();
					return;
				}
				// remove the picture.
				this.Clear ();
				if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad) {
					this.popOverViewController.PresentFromRect (this.Frame, this.Superview, UIPopoverArrowDirection.Left, true);
				} else {
					this.Window.RootViewController.PresentViewController (this.imagePicker, true, null);
				}
			}
		}

		/// <summary>
		/// The value is set to null only when a mapping exists, and
		/// ForceBindingCheckOnValidationChange makes the binding re-check it.
		/// </summary>
		void Clear ()
		{
			// forcefully clear the image set to nil.
			this.SetImage (null);
			//force the binding check to recognize the value is incorrect.
			if (this.parameterBinding != null && this.parameterBinding.Mapping != null) {
				this.parameterBinding.ForceBindingCheckOnValidationChange = true;
				this.Value = null;
			}
			SetValid ();
		}

		void HandleCrop (UIImage image, string extension)
		{
			// Each call adds one more tap recognizer. UpdatePhoto is where existing recognizers
			// are removed.
			var tg = new UITapGestureRecognizer (() => HandleClick (this, EventArgs.Empty));
			if (UIDevice.CurrentDevice.UserInterfaceIdiom != UIUserInterfaceIdiom.Pad) {
				this.Window.RootViewController.DismissViewController (true, null);
			}
			this.AddGestureRecognizer (tg);
			this.UserInteractionEnabled = true;
			var img = image;
			this.SetImage (image);
			this.SetValid ();
			nint minSize;
			// For example, 800 by 600 gives a 600 by 600 target.
			if (this.width > this.height) {
				minSize = this.height;
			} else {
				minSize = this.width;
			}
			// This context is drawn into and ended by CropImage.
			UIGraphics.BeginImageContext (new CGSize (minSize, minSize));
			//determain crop size.
			var deltaX = (img.Size.Width - img.Size.Height) / 2;
			var deltaY = (img.Size.Height - img.Size.Width) / 2;
			if (deltaX >= 0) {
				//crop size is based on image height.
				CGSize cropSize = new CGSize (img.Size.Height, img.Size.Height);
				this.CropImage (img, cropSize, deltaX, deltaY, extension, minSize, minSize);
			} else if (deltaY >= 0) {
				//crop size is based on image width
				CGSize cropSize = new CGSize (img.Size.Width, img.Size.Width);
				this.CropImage (img, cropSize, deltaX, deltaY, extension, minSize, minSize);
			} else {
				new System.Threading.Thread (() => {
					var rotatedImage = img.Scale (new CGSize (minSize, minSize));
					InvokeOnMainThread (() => {
						var imageBytes = (extension == "jpg") ? rotatedImage.AsJPEG ().ToArray () : rotatedImage.AsPNG ().ToArray ();
						this.CompressImageAndSetValue (extension, imageBytes);
					});
				}).Start ();
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				if (popOverViewController != null) {
					popOverViewController.Dispose ();
				}
				if (actionSheet != null) {
					actionSheet.Dispose ();
				}
			}
			base.Dispose (disposing);
		}

		internal string Text {
			set {
				text = value;
			}
		}

		#region custom properties

		/// <summary>
		/// Each of these setters re-checks validity, so parameterBinding must already be set.
		/// </summary>
		internal int ImageWidth {
			set {
				width = value;
				UpdateControlValidState (parameterBinding.IsValid ());
			}
		}

		internal int ImageHeight {
			set {
				height = value;
				UpdateControlValidState (parameterBinding.IsValid ());
			}
		}

		internal bool EnableGZipCompression {
			set {
				isGZipCompression = value;
			}
		}

		void CompressImageAndSetValue (string extension, byte[] imageBytes)
		{
			if (isGZipCompression) {
				SetValueWithGZipCompression (extension, imageBytes);
			} else {
				SetValueWithBase64Encoding (extension, imageBytes);
			}
		}

		void SetValueWithBase64Encoding (string extension, byte[] imageBytes)
		{
			Value = new Dictionary<string, object>{
				{"type", extension},
				{"data", Convert.ToBase64String (imageBytes) }
			};
		}

		/// <summary>
		/// The helper's result is base64-encoded again for the "data" entry.
		/// </summary>
		void SetValueWithGZipCompression (string extension, byte[] imageBytes)
		{
			var gZipBuffer = DWGZipHelper.CompressDataToBase64 (imageBytes);
			Value = new Dictionary<string, object>{
				{ "type", extension },
				{ "data", Convert.ToBase64String (gZipBuffer) }
			};
		}

		public bool IsRequired {
			set {
				isRequired = value;
				UpdateControlValidState (parameterBinding.IsValid ());
			}
		}

		public string DataType {
			set { dataType = value;
			}
		}

		/// <summary>
		/// The field is assigned before ImageWidth, ImageHeight and IsRequired run, because each of
		/// them calls parameterBinding.IsValid. A value without a mapping throws.
		/// </summary>
		public WSInputParameter ParameterBinding {
			set {
				if (value != null && value.Mapping != null) {
					parameterBinding = value;
					this.ImageWidth = value.Mapping.MaxWidth;
					this.ImageHeight = value.Mapping.MaxHeight;
					this.IsRequired = value.Mapping.Required;
					ResetInternal ();

				} else {
					throw new Exception ("Member of the parameter mapping has to be set first.");
				}
			}
		}

		// Bindable interface

		/// <summary>
		/// Bind the control (image is saved in a instance variable and the image-data is refreshed on Bind())
		/// </summary>
		public void Bind ()
		{
			if (parameterBinding.Mapping == null) {
				throw new Exception ("Member of the parameter mapping has to be set first.");
			}
			UpdateControlFromBinding ();
		}

		/// <summary>
		/// Clears the image and validation state, then the mapping's stored value.
		/// </summary>
		public void Reset ()
		{
			ResetInternal ();
			this.parameterBinding.Mapping.Value = null;
		}

		/// <summary>
		/// Every validation change repaints the border and placeholder from the parameter's current
		/// validity.
		/// </summary>
		public IControlDataBinding Binding {
			set {
				value.ValidationChanged += (object sender, ValidationChangedArgs e) => {
					//append mapping
					UpdateControlValidState (parameterBinding.IsValid ());
				};
				dataBinding = value;
			}
		}

		/// <summary>
		/// Always kept locally, for UpdatePhoto and IInputControl.Value.
		/// </summary>
		public object Value {
			set {
				bindingSource = value;

				if (updateFromBinding == false) {
					parameterBinding.Value = value;					
				}
			}
		}

		/// <summary>
		/// An invalid state puts the error message into the placeholder. Becoming valid restores
		/// the colours but leaves that text.
		/// </summary>
		void UpdateControlValidState (bool controlIsValid)
		{
			if (controlIsValid) {
				Layer.BorderColor = originalColor;
				placeHolderLabel.TextColor = UIColor.Gray;
			} else {
				Layer.BorderColor = UIColor.Red.CGColor;
				placeHolderLabel.TextColor = UIColor.Red;
				placeHolderLabel.Text = parameterBinding.ValidationErrorMessage;
			}
		}

		/// <summary>
		/// Reset internal stored image.
		/// </summary>
		void ResetInternal ()
		{
			SetImage (null);
			// first set the valid state settings
			this.UpdateControlValidState (this.parameterBinding.IsValid ());
			// then reset the valid state of the control, so we start all over.
			this.parameterBinding.ResetValidState ();
			this.SetValid ();
		}

		/// <summary>
		/// The displayed image comes from parameterBinding.GetValue, not from decoding the stored
		/// "data". Indexing the dictionary throws if the "data" or "type" key is missing. All
		/// recognizers are replaced by a single tap.
		/// </summary>
		void UpdatePhoto ()
		{
			if (bindingSource != null) {
				var imageBase64 = (bindingSource as Dictionary<string, object>) ["data"].ToString ();

				var imageType = (bindingSource as Dictionary<string, object>) ["type"].ToString ();
				var image = parameterBinding.GetValue () as UIImage;
				SetImage (image);
				this.UserInteractionEnabled = true;
				RecalculateLayoutOnChange = true;
				UIGestureRecognizer[] recognizers;
				if ((recognizers = GestureRecognizers) != null) {
					foreach (var recognizer in recognizers) {
						RemoveGestureRecognizer (recognizer);
					}
				}
				var tg = new UITapGestureRecognizer (() => HandleClick (this, EventArgs.Empty));
				AddGestureRecognizer (tg);
				this.UserInteractionEnabled = true;
			}
		}

		void UpdateControlFromBinding ()
		{
			// The flag brackets the binding refresh so that Value setters triggered by it stay
			// local.
			updateFromBinding = true;
			if (dataBinding == null) {
				//init data binding with default values
				new DWImageControlDataBinding (this, this.parameterBinding);
			} else {
				dataBinding.BindControl ();
			}
			UpdatePhoto ();
			updateFromBinding = false;
		}

		#endregion

		public System.Drawing.AMSize? DeclaredSize { get; set; }

		internal bool RecalculateLayoutOnChange { get; set; }

		/// <summary>
		/// The stored image value (type and data), as the form reads it.
		/// </summary>
		object IInputControl.Value {
			// The "type"/"data" dictionary, or null after Clear.
			get { return bindingSource; }
		}

		/// <summary>
		/// Shows whether the bound value is valid now.
		/// </summary>
		void SetValid ()
		{
			if (parameterBinding != null) {
				UpdateControlValidState (parameterBinding.IsValid ());
			}
		}

		/// <summary>
		/// Draws the centred square of cropSize (the image moved by deltaX or deltaY, whichever is
		/// positive) into the width x height image context begun by HandleCrop, and stores the result.
		/// </summary>
		void CropImage (UIImage image, CGSize cropSize, nfloat deltaX, nfloat deltaY, string extension, nint width, nint height)
		{
			// Example: a 600 target and an 800 crop give scale 0.75. An x of 200 draws the 1200 by
			// 800 image at -150 as 900 by 600, so the middle 600 square fills the context.
			nfloat scale = (nfloat)width / cropSize.Width;
			nfloat x = deltaX > 0 ? deltaX : 0;
			nfloat y = deltaY > 0 ? deltaY : 0;
			image.Draw (new CGRect (-x * scale, -y * scale, image.Size.Width * scale, image.Size.Height * scale));
			var cropped = UIGraphics.GetImageFromCurrentImageContext ();
			UIGraphics.EndImageContext ();
			var imageBytes = (extension == "jpg") ? cropped.AsJPEG ().ToArray () : cropped.AsPNG ().ToArray ();
			CompressImageAndSetValue (extension, imageBytes);
		}

		IControlDataBinding IInputControl.Binding { get { return dataBinding; } }

		Scene IInputControl.Scene { get { return Scene.Of((object)this as UIKit.UIResponder); } }
	}

	/// <summary>
	/// Passes each picked image and its extension, "png" or "jpg", to the handler given at
	/// construction.
	/// </summary>
	public class DWImagePickerDelegate : UIImagePickerControllerDelegate
	{
		private Action<UIImage, string> OnImagePickedFinished;

		public DWImagePickerDelegate (Action<UIImage, string> imagePickedHandler)
		{
			OnImagePickedFinished = imagePickedHandler;
		}

		/// <summary>
		/// The picker is dismissed first. A directly supplied image is labelled png. Otherwise the
		/// image is loaded from the reference URL, or taken from the original image with
		/// orientation remapped (Right to Up, Up to Right, Left to Down, Down to Left at scale 1),
		/// and is labelled jpg.
		/// </summary>
		public override void FinishedPickingImage (UIImagePickerController myPicker, UIImage image, Foundation.NSDictionary editingInfo)
		{
			myPicker.DismissViewController (true, null);
			var imageExtension = "jpg";
			if (image == null) {
				var referenceUrl = editingInfo ["UIImagePickerControllerReferenceURL"] as NSUrl;
				image = (referenceUrl != null) ? UIImage.LoadFromData (NSData.FromUrl (referenceUrl)) : null;
				if (image == null) {
					//camera taken photo
					image = editingInfo ["UIImagePickerControllerOriginalImage"] as UIImage;
					var orientation = image.Orientation;
					if (orientation == UIImageOrientation.Right) {
						image = new UIImage (image.CGImage, 1, UIImageOrientation.Up);
					} else if (orientation == UIImageOrientation.Up) {
						image = new UIImage (image.CGImage, 1, UIImageOrientation.Right);
					} else if (orientation == UIImageOrientation.Left) {
						image = new UIImage (image.CGImage, 1, UIImageOrientation.Down);
					} else if (orientation == UIImageOrientation.Down) {
						image = new UIImage (image.CGImage, 1, UIImageOrientation.Left);
					}
					imageExtension = "jpg";
				} else {
					if (image.Orientation == UIImageOrientation.Right) {
						image = new UIImage (image.CGImage, 1, UIImageOrientation.Up);
					}
				}
			} else {
				imageExtension = "png";
			}
			this.OnImagePickedFinished (image, imageExtension);
		}

		// Kept for the photo action sheet (FotoActionsheetDelegate); the picker reports no library
		// button press and offers no cropping here.
		private Action onLibraryButtonPressed;
		private bool allowCropping;

		public DWImagePickerDelegate (Action<UIImage, string> imagePickedHandler, Action libraryButtonPressed, bool allowCropping) : this (imagePickedHandler)
		{
			this.onLibraryButtonPressed = libraryButtonPressed;
			this.allowCropping = allowCropping;
		}
	}
}
