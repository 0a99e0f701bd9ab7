/*
 * Scans QR codes with a ZXing camera view. ViewDidLoad builds a frame and a hint label at its
 * bottom; the scanner view is created on the first ViewDidAppear, restarted on every later one,
 * and stopped in ViewWillDisappear. Each scan is handled on the main thread: OnScanResult is
 * raised, then HandleResult decides whether the code is recognized JSON. A recognized scan is
 * added to a history kept in the persistent store, which the history button opens through
 * historyChildItem's controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;

using Pelvedor.DataModel;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZXing;
using AVFoundation;

namespace Pelvedor.Widgets
{
	[Preserve (AllMembers = true)]
	[WidgetAttribute ("QRCode")]
	[PelvedorIDAttribute("A1113604-8E37-4495-9638-4895BE319F58", "QRCode scanner")]
	internal class QRScannerController : WidgetBase
	{
		#region Layout Members
		/// <summary>
		/// Null until the first ViewDidAppear; the null-conditional stop in ViewWillDisappear does
		/// nothing before that.
		/// </summary>
		private QRScannerView scanner;

		private DWFrameLayout frmContent;
		private DWTextView textBottom;

		#endregion

		#region Application item bindings
		private ApplicationItem historyChildItem;
		#endregion

		public QRScannerController () : base ()
		{
		}

		public QRScannerController (IntPtr ptr) : base (ptr)
		{
		}

		#region View lifecycle
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Initialize layout
			SetupLayout ();

			// Subscribe to events
			if (PreserveScanningHistory)
				NavigationItem.RightBarButtonItem = new UIBarButtonItem (WidgetLinkingText.qr_viewHistory_buttonText ?? StandardLinkingTexts.common_viewScanHistory_buttonText, UIBarButtonItemStyle.Plain, HandleShowHistoryButtonClicked);
		}

		void HandleShowHistoryButtonClicked (object sender, EventArgs e)
		{
			ShowHistory ();
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			// Setup QR
			SetupQRScanner ();
		}

		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear (animated);
			scanner?.StopScanner ();
		}
		#endregion

		private void HandleScanResultInternal (string result)
		{
			// Provide an observerable hook for ModalView
			OnScanResult (result);
			
			bool resultWasRecognized;
			QRResultType resultType;
			
			HandleResult (result, out resultWasRecognized, out resultType);
			
			// An unrecognized scan always restarts the scanner. A recognized one restarts it only
			// after storing it, so when PreserveScanningHistory is false a recognized scan does
			// not restart it.
			if (resultWasRecognized)
			{
				if (PreserveScanningHistory)
				{
					StoreScanResult (resultType, result);

					scanner.Restart ();
				}
			}
			else
				scanner.Restart ();
		}

		#region Core Methods

		#region Properties
		protected virtual Boolean PreserveScanningHistory
		{
			// Returns true here; a subclass that returns false also removes the history button set
			// up in ViewDidLoad.
			get { return true; }
		}

		protected virtual string LaserImage
		{
			get { return "29823441-b0fd-4e8c-ba43-ed8c310e77ad"; }
		}

		protected virtual string Text
		{
			get { return NSBundle.MainBundle.LocalizedString("qr_textValue", "Scan barcode or qrcode"); }
		}
		#endregion

		#region Methods
		protected internal virtual void HandleResult (string result, out bool resultWasRecognized, out QRResultType resultType, Action OnResume = null)
		{
			// These defaults are what the caller gets when the text is not JSON; no branch below
			// changes resultType, so it is always Unknown.
			resultWasRecognized = false;
			resultType = QRResultType.Unknown;

			JObject possibleJObject;

			try
			{
				possibleJObject = JObject.Parse(result);
			}
			catch (JsonReaderException)
			{
				// Text that Json.NET cannot read as JSON counts as unrecognized.
				return;
			}

			string address = null, signature = null;

			// A code counts as recognized only when it has both an address key and a signature
			// key; a video identifier key then sends it to validation with feedback.
			if (possibleJObject[Constants.AddressJsonKey] != null && possibleJObject[Constants.SignatureJsonKey] != null)
			{
				signature = possibleJObject[Constants.SignatureJsonKey].ToString();
				address = possibleJObject[Constants.AddressJsonKey].ToString();
				resultWasRecognized = true;

				if (possibleJObject[Constants.AVideoIdentifierKey] != null)
				{
					Utilities.ValidateQRWithFeedback(possibleJObject);
				}
				else if (possibleJObject[Constants.OrderNumberJsonKey] == null)
				{
					Debug.Message("Unknown json object type recognized.");
				}
			}
		}

		/// <summary>
		/// Appends the scan (its moment and text) to the history the device keeps, which the
		/// history screen (QRHistory) lists.
		/// </summary>
		protected virtual void StoreScanResult (QRResultType resultType, string result)
		{
			// When no history is saved yet, it starts from an empty array; each scan appends its
			// UTC time and text and writes the whole array back. The resultType is not stored.
			var history = JArray.Parse (PersistentStore.GetValue (Constants.ScanningHistoryKey) ?? "[]");
			history.Add (new JObject { { "ScannedAt", DateTime.UtcNow }, { "SafeText", result } });
			PersistentStore.SetValue (Constants.ScanningHistoryKey, history.ToString ());
		}

		protected virtual void ShowHistory()
		{
			// Create new object
			ApplicationItemContent executionContext = new ApplicationItemContent (historyChildItem, ContentProvider.ContentStructures[historyChildItem.ContentDefinitions[0].Reference].Fields[historyChildItem.ContentDefinitions[0].Reference]);
			ApplicationContent content = new ApplicationContent (historyChildItem.ContentDefinitions[0].Reference, executionContext);

			dynamic dataController = ApplicationMain.Instance.MainUserInterface.InstantiateController (historyChildItem);

			if (dataController != null) 
			{
				bool suppressCompletionHandleResult = false;

				// The controller is opened before it is pushed, and only when it could be created.
				dataController.Open (ref suppressCompletionHandleResult);

				this.NavigationController.PushViewController (dataController, true);
			}
		}

		private void SetupQRScanner ()
		{
			// Only the first call builds the view: it accepts QR codes only and sends each result
			// to the main thread.
			if (scanner == null) {
				scanner = new QRScannerView (frmContent.Bounds);

				scanner.Config = new ZXing.Mobile.MobileBarcodeScanningOptions { PossibleFormats = new List<BarcodeFormat> { BarcodeFormat.QR_CODE } };
	
				scanner.OnScannedResult += (result) => InvokeOnMainThread(() => HandleScanResultInternal(result.Text));
				
				if (!string.IsNullOrWhiteSpace (LaserImage))
				{
					try 
					{
						// A laser image key that cannot be looked up is only logged; scanning
						// still starts.
						ContentProvider.LookupResource (LaserImage);
					}
					catch
					{
						Debug.Warning("Resource " + LaserImage + " not a valid image resource key");
					}
				}

				View.AddSubview(scanner);

				scanner.StartScanning();
			}

			// Every call ends with Restart, so the first call restarts right after StartScanning
			// and each later appearance restarts the existing scanner.
			scanner.Restart ();
		}

		private void SetupLayout ()
		{
			int mrg = ContentMargin;

			// Request full height from the layout (work-around iOS 7)
			frmContent = new DWFrameLayout ((int)CustomEdgesForExtendedLayout);
			
			View.AddSubview (frmContent);

			// The frame is as wide as the view and centered on it both horizontally and
			// vertically.
			View.AddConstraint (NSLayoutConstraint.Create (frmContent, NSLayoutAttribute.Width, NSLayoutRelation.Equal, View, NSLayoutAttribute.Width, 1, 0));
			View.AddConstraint (NSLayoutConstraint.Create (frmContent, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterX, 1, 0));
			View.AddConstraint (NSLayoutConstraint.Create (frmContent, NSLayoutAttribute.CenterY, NSLayoutRelation.Equal, View, NSLayoutAttribute.CenterY, 1, 0));

			textBottom = new DWTextView (string.Empty);
			textBottom.Alignment = UIControlContentHorizontalAlignment.Left;
			textBottom.Lines = 0;
			textBottom.LineBreakMode = UILineBreakMode.CharacterWrap;

			textBottom.Text = Text;
			textBottom.UpdateStyleProperties ();
			textBottom.BackgroundColor = ColorHelper.Proportion25Tint;
				
			textBottom.Layer.CornerRadius = 3.0f;
			textBottom.ContentEdgeInsets = new UIEdgeInsets (2, 2, 2, 2);
			textBottom.TranslatesAutoresizingMaskIntoConstraints = false;
				
			View.AddSubview (textBottom);

			// The label is 20 points tall, sits ContentMargin above the frame's bottom and is four
			// margins narrower than the frame; for example, a margin of 8 makes it 32 points
			// narrower and 8 points above the bottom.
			textBottom.AddConstraint (NSLayoutConstraint.Create (textBottom, NSLayoutAttribute.Height, NSLayoutRelation.Equal, null, NSLayoutAttribute.NoAttribute, 1, 20));
			View.AddConstraint (NSLayoutConstraint.Create (textBottom, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, frmContent, NSLayoutAttribute.Bottom, 1, -mrg));
			View.AddConstraint (NSLayoutConstraint.Create (textBottom, NSLayoutAttribute.Width, NSLayoutRelation.Equal, frmContent, NSLayoutAttribute.Width, 1, -mrg * 4));
			View.AddConstraint (NSLayoutConstraint.Create (textBottom, NSLayoutAttribute.CenterX, NSLayoutRelation.Equal, frmContent, NSLayoutAttribute.CenterX, 1, 0));
		}
		#endregion
		#endregion

		/// <summary>
		/// Raised with the text of every scan (the hook for a modal view).
		/// </summary>
		internal event Action<string> OnScanResult = delegate { };

		/// <summary>
		/// The shared helpers: the validation of a scanned code.
		/// </summary>
		Pelvedor.Utilities.Utilities Utilities
		{
			// Every read returns a new instance.
			get { return new Pelvedor.Utilities.Utilities (); }
		}
	}
}
