/*
 * The screen shown over a locked page. It has a column with the lock image, the lock's description
 * and the input control for the lock's kind. Controls write what was entered into State and call
 * Unlock, which tries the lock and raises Unlocked when it opens. HandleUnlockCompleted then
 * removes the screen. AMContentLock must be set before ViewDidStart, since the bindings and the
 * control choice read it.
 */
using System;
using System.Drawing;
using ZXing;

namespace Pelvedor.Widgets
{
	[PelvedorID("48D93897-7781-4220-A10A-C75B8915673D")]
	internal class LCUnlockController : WidgetBase
	{
		DWLinearLayout linContent;
		DWImageViewLayout imgLocked;
		LCUnlockControl unlockControl;

		public LCUnlockController ()
		{}

		public LCUnlockController(IntPtr ptr) : base(ptr) {}
		protected override void SetupHeaderImage(string headerImage)
		{
			// NOP
		}

		protected override void ViewDidStart()
		{
			linContent = new DWLinearLayout() {};
			linContent.Bind("backgroundColor", () => AMPage.AMForegroundColor);
			linContent.DidMeasureBounds += (obj) =>
			{
				if (linContent != null && UIView != null)
				{
					linContent.Size = new System.Drawing.SizeF(obj.Width, (float)(UIView.Frame.Height - DrawingConstants.StatusBarOffset));
					linContent.UI.Frame = new CoreGraphics.CGRect(linContent.UI.Frame.X,
					                                              linContent.UI.Frame.Y + DrawingConstants.StatusBarOffset,
					                                              linContent.UI.Frame.Width,
					                                              linContent.UI.Frame.Height);
				}
			};
			UIView.Add(linContent);

			imgLocked = new DWImageViewLayout()
			{
				MaximumSize = new SizeF(48, 48)
			};
			imgLocked.Bind("url", () => this.LockImageUrl);
			// Keeps the image's measured aspect ratio at its default width. Example: measured 200
			// by 100 with default width 48 gives 48 by 24. Bounds of 1 point or less are ignored.
			imgLocked.DidMeasureBounds += (obj) =>
			{
				if (obj.Width > 1 && obj.Height > 1)
				{
					var ratio = (float)obj.Height / (float)obj.Width;
					var height = imgLocked.DefaultSize.Width * ratio;
					imgLocked.Size = new System.Drawing.SizeF(imgLocked.DefaultSize.Width, height);
				}
			};
			linContent.Children.Add(imgLocked);

			var description = new DWLabel() {
				TextAlignment = UIKit.UITextAlignment.Center,
			};
			description.Bind("text", () => this.Description);
			linContent.Children.Add(description);

			CreateUnlockControl();
		}

		/// <summary>
		/// Undoes the column's bindings and takes both the screen and the control out of view.
		/// </summary>
		void HandleUnlockCompleted(object sender, EventArgs e)
		{
			linContent.UndoBindings();
			UIView.Hidden = true;
			UIView.RemoveFromSuperview();
			unlockControl.RemoveFromSuperview();
		}

		internal override void CleanUp()
		{
			if (unlockControl != null)
				unlockControl.CleanUp();
		}

		internal void ScrollUnlockControlIntoView(bool isKeyboardVisible = false)
		{
			// Scrolls only while the keyboard is shown and the control is in a view. The widget's
			// view must be a UIScrollView for the cast.
			if (unlockControl != null && unlockControl.Superview != null && isKeyboardVisible)
			{
				UIView.CreateAnimation(0.25, () =>
				{
					var point = unlockControl.Superview.ConvertPointToView(unlockControl.Frame.Location, UIView);
					var frame = new CoreGraphics.CGRect(point, unlockControl.Frame.Size);
					((UIKit.UIScrollView)UIView).ScrollRectToVisible(frame, false);
				}, null);
			}
		}

		#region Bindable Properties

		public string Description {
			get {
				return this.ContentLock.Description.InnerText;
			}
		}

		public string LockImageUrl
		{
			get
			{
				// QR locks show a bundled QR.png from the app's image folder; every other kind
				// shows the lock's default image.
				if (this.ContentLock.InstanceOf == DataModel.ContentLock.ContentLockKind.QRCode)
				{
					return AppFilePath.ExecutablePath + "/" + WXConstants.IMG_FOLDERNAME + "/QR.png";
				}
				else
				{
					return ContentLock.DefaultImageUrl;
				}
			}
		}

		/// <summary>
		/// The lock of the page, as the page's item holds it.
		/// </summary>
		internal DataModel.ContentLock AMContentLock { get; set; }

		internal DataModel.ContentLock ContentLock
		{
			get { return AMContentLock; }
		}

		#endregion

		/// <summary>
		/// What the unlock controls entered ("pincode.input", "qrcode.input").
		/// </summary>
		internal ArgumentStore State { get; } = new ArgumentStore();

		/// <summary>
		/// Raised once the lock opened with what was entered.
		/// </summary>
		internal event EventHandler Unlocked;

		/// <summary>
		/// Tries the lock with what was entered; raises Unlocked when it opens.
		/// </summary>
		internal void Unlock()
		{
			// Each attempt builds new arguments from both State entries. An entry the control did
			// not set passes whatever State holds, which is null after Reset.
			var arguments = new ArgumentStore();
			arguments["PinCode"] = State["pincode.input"];
			arguments["QRCode"] = State["qrcode.input"];
			ContentLock.Unlock(arguments);
			if (!ContentLock.IsLocked && Unlocked != null)
				Unlocked(this, EventArgs.Empty);
		}

		/// <summary>
		/// The unlock screen of a page row: it takes the page's item.
		/// </summary>
		internal void InitializeWithOwner(Page owner)
		{
			ApplicationItem = owner.ParentCMSItem;
		}

		/// <summary>
		/// Builds the screen's lock views now rather than when it appears.
		/// </summary>
		internal void ExecuteCommands()
		{
			// Lets the lock views exist before the screen is shown, as PhotosNewViewController
			// does before handing it to the navigator.
			CallDelayedViewDidStartIfNeeded();
		}

		/// <summary>
		/// Forgets what was entered.
		/// </summary>
		internal void Reset()
		{
			State["pincode.input"] = null;
			State["qrcode.input"] = null;
		}

		#region Helpers
		/// <summary>
		/// PIN, QR, password, location, authorization-level and user-group locks get an input control; for any other
		/// kind nothing is added and no Unlocked handler is attached.
		/// </summary>
		void CreateUnlockControl()
		{
			if (this.ContentLock.InstanceOf == DataModel.ContentLock.ContentLockKind.PinCode)
			{
				// unlockController comes before ContentLock in each initializer. The ContentLock
				// setter runs Initialize, which reads the controller.
				unlockControl = new LCPinCodeControl()
				{
					unlockController = this,
					ContentLock = this.ContentLock
				};
				unlockControl.BackgroundColor = UIKit.UIColor.Clear;
			}
			else if (ContentLock.InstanceOf == DataModel.ContentLock.ContentLockKind.QRCode)
			{
				unlockControl = new LCQRCodeScannerControl()
				{
					unlockController = this,
					ContentLock = this.ContentLock
				};
			}
			else if (ContentLock.InstanceOf == DataModel.ContentLock.ContentLockKind.Password)
			{
				unlockControl = new LCPasswordControl()
				{
					unlockController = this,
					ContentLock = this.ContentLock
				};
			}
			else if (ContentLock.InstanceOf == DataModel.ContentLock.ContentLockKind.GpsLocation)
			{
				unlockControl = new LCLocationControl()
				{
					unlockController = this,
					ContentLock = this.ContentLock
				};
			}
			else if (ContentLock.InstanceOf == DataModel.ContentLock.ContentLockKind.AuthorizationLevel)
			{
				unlockControl = new LCAuthorizationControl()
				{
					unlockController = this,
					ContentLock = this.ContentLock
				};
			}
			else if (ContentLock.InstanceOf == DataModel.ContentLock.ContentLockKind.UserGroups)
			{
				unlockControl = new LCUserGroupControl()
				{
					unlockController = this,
					ContentLock = this.ContentLock
				};
			}

			if (unlockControl != null)
			{
				// Unlocked is handled only when a control was created, so other lock kinds never
				// remove the screen.
				Unlocked += HandleUnlockCompleted;

				UIView.Add(unlockControl);
			}
		}

		#endregion
	}
}
