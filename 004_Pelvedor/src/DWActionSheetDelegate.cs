/*
 * Forwards an action sheet's dismissal, with the pressed button's index, to the callback set
 * through OnDismissed. When no callback has been set, dismissal does nothing.
 */
using System;
using UIKit;
using Foundation;

namespace Pelvedor {
	internal class DWActionSheetDelegate : UIActionSheetDelegate {
		Action<UIActionSheet, nint> onDismissed;

		internal Action<UIActionSheet, nint> OnDismissed {
			set {
				this.onDismissed = value;
			}
		}

		public DWActionSheetDelegate () : base () {
		}

		public DWActionSheetDelegate (nint ptr) {
		}

		public override void Dismissed (UIActionSheet actionSheet, nint buttonIndex) {
			this.onDismissed?.Invoke (actionSheet, buttonIndex);
		}
	}
}
