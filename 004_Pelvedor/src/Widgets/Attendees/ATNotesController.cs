/*
 * Edits an attendee's note in a text view bound to the "Text" of the DataContext "Entity". The
 * text is loaded and the keyboard observers are registered on each appearance. On disappearance
 * the observers are removed and the text is saved back. The first setup creates the notes list
 * when the data source has none yet.
 */
using System;
using UIKit;
using Pelvedor.Scripting;
using Pelvedor.DataModel;
using CoreGraphics;

namespace Pelvedor.Widgets.Attendees
{
	[Widget("__AttendeesNotes")]
	[WidgetLayout("Widgets/Attendees/Templates/ATNotesController.xml")]
	[Foundation.Preserve(AllMembers = true)]
	class ATNotesController : Notes.NoteController
	{
		private DWTextView _txtNotes;
		private ControlProxy _txtNotesProxy;
		/// <summary>
		/// Observer tokens added in ViewDidAppear and removed in ViewWillDisappear, so each
		/// appearance registers exactly one fresh pair.
		/// </summary>
		private Foundation.NSObject _keyboardHideObserver;
		private Foundation.NSObject _keyboardShowObserver;

		public ATNotesController(IntPtr ptr) : base(ptr)
		{

		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			this.WidgetView.SetGradient();
			// Null when the entity is missing or is not CMSListContent.
			this._txtNotes.Text = (this.DataContext["Entity"] as CMSListContent)?["Text"] as string;

            this._keyboardHideObserver = XamarinCommon.AddObserver(UIKeyboard.WillHideNotification, (ret) =>
            {
                this.View.Frame = new CGRect(
                                             new CGPoint(0, 0),
                                             new CGSize(UIScreen.MainScreen.Bounds.Width,
                                                        UIScreen.MainScreen.Bounds.Height)
                                             );
            });

            this._keyboardShowObserver = XamarinCommon.AddObserver(UIKeyboard.WillShowNotification, (ret) =>
            {
                // While the keyboard shows, the view's height shrinks by a fixed 266 points.
                // Hiding the keyboard restores the full screen size.
                this.View.Frame = new CGRect(
                                             new CGPoint(0, 0),
                                             new CGSize(UIScreen.MainScreen.Bounds.Width,
                                                        UIScreen.MainScreen.Bounds.Height - (216 + 50))
                                             );
            });
		}

		public override void ViewWillDisappear(bool animated)
		{
			base.ViewWillDisappear(animated);

			if (this._keyboardHideObserver != null)
			{
				Foundation.NSNotificationCenter.DefaultCenter.RemoveObserver(this._keyboardHideObserver);
				this._keyboardHideObserver = null;
			}
			if (this._keyboardShowObserver != null)
			{
				Foundation.NSNotificationCenter.DefaultCenter.RemoveObserver(this._keyboardShowObserver);
				this._keyboardShowObserver = null;
			}

			// Saving runs after the observers are removed, each time the view disappears.
			this.Save();
		}

		public ATNotesController()
		{
		}

		/// <summary>
		/// Favorites are turned off for this notes screen.
		/// </summary>
		internal override bool AllowFavorites
		{
			get
			{
				return false;
			}
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();

			this._txtNotesProxy = this.GetControlProxy("TxtNotes");
			this._txtNotes = (DWTextView)this._txtNotesProxy.Widget;

			// The return key only resigns the text view as first responder, and the handler
			// returns false.
			this._txtNotes.ShouldReturn = delegate
			{
				this._txtNotes.ResignFirstResponder();

				return false;
			};

			// The list the notes are kept in (each attendee's, see ApplicationUser.Notes) is made with the first notes screen.
			if (this.DataSource.ObjectList == null)
				this.DataSource.Update();
		}

		/// <summary>
		/// Writes the text back and saves only when the entity is a CMSListContent. Otherwise
		/// nothing is stored.
		/// </summary>
		void Save()
		{
			var entity = this.DataContext["Entity"];

			if(entity != null)
			{
				var cmsListContent = entity as CMSListContent;

                if(cmsListContent != null)
				{
					cmsListContent["Text"] = this._txtNotes.Text;
					cmsListContent.Save();
				}
			}
		}
	}
}
