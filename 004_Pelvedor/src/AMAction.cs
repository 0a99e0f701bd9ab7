/*
 * Describes one command of the app's bars and menus: its name, category, label and the delegate it
 * runs. Setting ActionIcon resolves the icon's image files through the current page's theme and
 * the app bundle, then builds a 32-point button whose tap runs Execute; Cleanup takes that tap
 * handler off again. Execute is the single way the action runs, whether from the button or from a
 * menu row. The copy constructor lets per-item lists reuse shared template actions while keeping
 * their own fields.
 */
using System;
using System.Web;
using CoreGraphics;
using CoreLocation;
using Foundation;
using UIKit;

namespace Pelvedor
{
	class AMAction
	{
		ActionIcon icon;
		string name;
		/// <summary>
		/// Category strings such as "tab_left" or "tab_right" decide where
		/// ActionController.RefreshActions places the button.
		/// </summary>
		string categorie;
		string displayName;
		Action action;
		bool visible;
		ActionPriority priority;

		/// <summary>
		/// Built by SetIcon; the copy constructor hands the copy these same view instances rather
		/// than building new ones.
		/// </summary>
		UIView iconView;
		UIBarButtonItem buttonView;

		public ActionIcon ActionIcon { set { SetIcon (value); } }

		/// <summary>
		/// Turns an icon reference into a file path in the app bundle. A blank name gives null; a
		/// name that the current theme's Images maps is replaced by the mapped value; then the
		/// "resource:image" prefix is removed and the rest is looked up as a bundle resource. For
		/// example "resource:image/ms_cancel.png" becomes "/ms_cancel.png" before the lookup.
		/// </summary>
		string GetImageURIAndName (string icon)
		{
			if (string.IsNullOrWhiteSpace (icon))
				return null;

			// The theme lookup needs a page in front; without one the name is used as given.
			var style = WidgetBase.CurrentPage != null ? WidgetBase.CurrentPage.Theme : null;
			var settings = style != null ? style.Images [icon] : null;
			if (settings != null) {
				icon = settings;
			}

			icon = icon.Replace ("resource:image", string.Empty);

			var newPath = NSBundle.MainBundle.PathForResource (icon, null);
			var fileUri = NSUrl.FromFilename (newPath);

			return fileUri.RelativePath;
		}

		/// <summary>
		/// Picks the normal image from CustomIcon, else the bundled cancel image when CancelIcon is
		/// true, else an empty file name; the selected image falls back to the normal one when
		/// SelectedCustomIcon is blank. Each call builds a new image view and a new 32 by 32 custom
		/// button wrapped in a bar item, replacing the previous ones.
		/// </summary>
		void SetIcon (ActionIcon icon)
		{
			var filename = "";
			string filenameSelected = null;

			if (icon.CustomIcon != null && icon.CustomIcon != "")
				filename = GetImageURIAndName (icon.CustomIcon);
			else if (icon.CancelIcon == true)
				filename = GetImageURIAndName ("resource:image/ms_cancel.png");

			if (icon.SelectedCustomIcon != null && icon.SelectedCustomIcon != "")
				filenameSelected = GetImageURIAndName (icon.SelectedCustomIcon);

			this.iconView = new UIImageView (UIImage.FromFile (filename), UIImage.FromFile (filenameSelected ?? filename));
			var button = new UIButton (UIButtonType.Custom);

			// The handler is a named method rather than a lambda, so Cleanup can unsubscribe the
			// same delegate.
			button.TouchUpInside += TriggerExecute;
			button.SetImage (UIImage.FromFile (filename), UIControlState.Normal);
			button.SetImage (UIImage.FromFile (filenameSelected ?? filename), UIControlState.Selected);
			button.Frame = new CGRect (0.0, 0.0f, 32f, 32f);
			this.buttonView = new UIBarButtonItem (button);
		}

		public string Name { get { return name; } set { name = value; } }
		public string Categorie { get { return categorie; } set { categorie = value; } }
		public string DisplayName { set { displayName = value; } }
		public Action Action { get { return action; } set { action = value; } }
		public bool Visible { set { visible = value; } }

		/// <summary>
		/// The text the action shows: its display name, else its name.
		/// </summary>
		public string Label { get { return displayName ?? name; } }

		/// <summary>
		/// How a menu shows the action (an information line or a command).
		/// </summary>
		public ActionStyle Style { get; set; }
		public ActionPriority Priority { set { priority = value; } }

		public AMAction ()
		{
		}

		/// <summary>
		/// Copies name, category, display name, delegate, visibility and priority, and points at
		/// the same icon and bar button views; Style, Image, Enabled and subscribers of
		/// AMTouchUpInside are not copied.
		/// </summary>
		internal AMAction (AMAction copy)
		{
			name = copy.name;
			categorie = copy.categorie;
			displayName = copy.displayName;
			action = copy.action;
			visible = copy.visible;
			priority = copy.priority;


			iconView = copy.iconView;
			buttonView = copy.buttonView;

		}

		void TriggerExecute (object sender, EventArgs e) {
			this.Execute ();
		}

		/// <summary>
		/// Raised when the action's button is tapped (as Execute runs).
		/// </summary>
		internal event Action AMTouchUpInside;

		/// <summary>
		/// Whether the action's button takes taps.
		/// </summary>
		internal bool Enabled { get; set; } = true;

		/// <summary>
		/// A disabled action does nothing, not even raising AMTouchUpInside. The event is raised
		/// before the delegate, and also when there is no delegate. An exception from the delegate
		/// goes to AppDelegate.Shutdown instead of reaching the caller, such as the button's tap
		/// handler.
		/// </summary>
		public void Execute ()
		{
			if (!Enabled)
				return;
			AMTouchUpInside?.Invoke ();
			if (action == null)
				return;

			try {
				action ();
			} catch (Exception x) {
				AppDelegate.Shutdown (x);
			}
		}

		public UIView IconView {
			set { this.iconView = value; }
		}

		public UIBarButtonItem ButtonView {
			get { return this.buttonView; }
			set {  this.buttonView = value; }
		}

		public void Cleanup ()
		{
			// Only a bar item whose custom view is a UIButton, as SetIcon builds, has a handler to
			// remove; a bar item given through ButtonView with another view is passed over.
			var button = buttonView != null ? buttonView.CustomView as UIButton : null;
			if (button != null)
				button.TouchUpInside -= TriggerExecute;
		}

		/// <summary>
		/// The image the action's button shows.
		/// </summary>
		public UIImage Image { get; set; }

		/// <summary>
		/// A "Done" button in the bar that runs the action.
		/// </summary>
		internal static AMAction DoneButton(Action action)
		{
			// The category "tab_right" puts it among the right bar items when
			// ActionController.RefreshActions lays out the bar.
			return new AMAction () {
				Name = "@done",
				Categorie = "tab_right",
				DisplayName = "Done",
				Action = action,
				Visible = true
			};
		}
	
		/// <summary>
		/// The action's text: its name, and the title of its bar button when it has one.
		/// </summary>
		internal string Text
		{
			get { return Label; }
			set
			{
				// Setting the text sets the display name, so Label returns it from then on instead
				// of the name.
				displayName = value;
				if (buttonView != null)
					buttonView.Title = value;
			}
		}
}
}
