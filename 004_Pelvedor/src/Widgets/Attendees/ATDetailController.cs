/*
 * Shows an attendee's details with chat and notes buttons. The attendee user is read from the
 * DataContext "RelatedEntity", with "Content"'s "RelatedEntity" as the fallback. The chat button
 * is wired only when that user's "GarlaZaFullName" differs from the logged-in user's. Chat looks
 * up an application user whose name matches the attendee's full name and opens the conversation
 * through CHATController. Notes either creates and saves a new note or filters the existing ones,
 * then pushes the notes controller.
 */
using System;
using System.Linq;
using Pelvedor.Widgets.DataList;
using Pelvedor.Scripting;
using UIKit;
using Pelvedor.Widgets.Chat;
using Pelvedor.Widgets.Notes;
using Pelvedor.DataModel;

namespace Pelvedor.Widgets.Attendees
{
	[Widget("AttendeesDetail")]
	[WidgetLayout("Widgets/Attendees/Templates/ATDetailController.xml")]
	[Foundation.Preserve(AllMembers = true)]
	class ATDetailController : DLDetailController
	{
		ControlProxy _chatButtonProxy;
		DWButton _chatButton;
		DWButton _notesButton;
        
		public ATDetailController()
		{
		}

		public ATDetailController(IntPtr ptr) : base(ptr)
		{

		}

		/// <summary>
		/// False when no user is logged in or no attendee user is found. Otherwise the two
		/// "GarlaZaFullName" values are compared.
		/// </summary>
		protected bool IsCurrentUser
		{
			get
			{
				var applicationItem = AMBase.Dependency.Resolve<ApplicationItem>();
				var userId = applicationItem.User == null ? null : applicationItem.User.Properties["GarlaZaFullName"];
				var itemUserId = this.DataContext["RelatedEntity"] as ApplicationUser;

				if(itemUserId == null)
				{
					itemUserId = this.DataContext["Content"]["RelatedEntity"] as ApplicationUser;
				}

				return userId != null && itemUserId != null && itemUserId.Properties["GarlaZaFullName"] == userId;
			}
		}

		/// <summary>
		/// Returns the logged-in user's value when there is one. Only without a logged-in user does
		/// it fall back to the attendee's value, so it is null only when both are missing.
		/// </summary>
		protected string UserId
		{
			get
			{
				var applicationItem = AMBase.Dependency.Resolve<ApplicationItem>();
				var userId = applicationItem.User == null ? null : applicationItem.User.Properties["GarlaZaFullName"];
				var itemUser = this.DataContext["RelatedEntity"] as ApplicationUser;

                if (userId == null)
				{
					itemUser = this.DataContext["Content"]["RelatedEntity"] as ApplicationUser;

					if(itemUser != null)
					{
						userId = itemUser.Properties["GarlaZaFullName"];
					}
				}

				return userId;
			}
		}

		/// <summary>
		/// Gives "last, first" when both parts are non-blank, and otherwise the first name alone.
		/// </summary>
		protected string FullName
		{
			get
			{
				var item = this.DataContext["RelatedEntity"] as ApplicationUser;

				if (item == null)
				{
					item = this.DataContext["Content"]["RelatedEntity"] as ApplicationUser;
				}
                
				var properties = item.Properties;

				var fullName = "";

				if (string.IsNullOrWhiteSpace(properties["name_last"]) == false && string.IsNullOrWhiteSpace(properties["name_first"]) == false)
				{
					fullName = properties["name_last"] + ", " + properties["name_first"];
				}
				else
				{
					fullName = properties["name_first"];
				}

				// Any name containing "_" loses its last three characters. For example, "Last,
				// First_ab" becomes "Last, First".
				if(fullName.Contains("_"))
				{
					fullName = fullName.Substring(0, fullName.Length - 3);
				}

				return fullName;
			}
		}

		protected override void AMSetupControls()
		{
			base.AMSetupControls();
			
			// The chat button gets its image for both states and its click handler only for other
			// attendees.
			if(this.IsCurrentUser == false)
			{
				this._chatButton = (DWButton)this.GetControlProxy("ChatButton").Widget;
				this._chatButtonProxy = this.GetControlProxy("ChatButton");

				var image = AMBase.StaticResources.GetImageForKey("Chat");

				_chatButtonProxy.Widget.SetImage(image, UIControlState.Normal);
				_chatButtonProxy.Widget.SetImage(image, UIControlState.Application);

				this._chatButton.OnClick += HandleChatButtonClicked;
			}

			this._notesButton = (DWButton)this.GetControlProxy("NotesButton").Widget;

			this._notesButton.OnClick += HandleNotesButtonClicked;
		}

		/// <summary>
		/// Chat starts only when UserId yields a value.
		/// </summary>
		private void HandleChatButtonClicked(object sender, EventArgs e)
		{
            if(this.UserId == null)
			{
				return;
			}

			this.StartChat();
		}

		private async void StartChat()
		{
			var chatRoom = AMBase.Dependency.Resolve<ApplicationItem>().GetWidgetByName("Logic__Chat");

			var widget = chatRoom.Widgets.Find(w => w.Name == "Logic__Chat");
            
			var controller = widget.GetWidgetController() as CHATController;

			// The attendee's account among the app's users opens the conversation with them, as a row of the chat does.
			var attendee = (this.DataContext["RelatedEntity"] ?? this.DataContext["Content"]["RelatedEntity"]) as ApplicationUser;
			// Fetches the application users and matches on Name equal to the attendee's FullName.
			// The conversation opens only when both the controller and the match are found.
			var users = await Engine.GetCMSContentAsync("ApplicationUsers", "Path=ApplicationUser", default(System.Threading.CancellationToken), 60);
			var user = users.FirstOrDefault(u => u.Name == attendee.FullName);

			if (controller != null && user != null)
				controller.DidSelectRow(user, null);
		}

		private void HandleNotesButtonClicked(object sender, EventArgs e)
		{
            this.OpenNotes();
		}

		private void OpenNotes()
		{
            string entityId = null;

			var item = this.DataContext["RelatedEntity"] as ApplicationUser;

			if (item == null)
			{
				item = this.DataContext["Content"]["RelatedEntity"] as ApplicationUser;
			}

			// An entity id is taken only when the attendee already has notes. A null id leads to a
			// new note below.
			var notes = item.Notes;

			if (notes != null)
			{
                entityId = item.Entity.Identity.ID;
			}

			var notesWidget = AMBase.Dependency.Resolve<ApplicationItem>().GetWidgetsByName("__AttendeesNotes");

            if(notesWidget != null && notesWidget.Count > 0)
			{
				UIViewController tabController = this.ParentViewController;

				// Walks up the parent controllers until it reaches the first
				// UINavigationController.
				while(tabController is UINavigationController == false)
				{
					tabController = tabController.ParentViewController;
				}

				var nav = (UINavigationController)tabController;

				var controller = nav.TopViewController as WidgetBase;

				if(controller != null)
				{
					// The top widget's "RelatedEntityID" argument is set even when it is null.
					controller.ApplicationItem.Argument["RelatedEntityID"] = entityId;
				}

				var notesController = (NoteController)notesWidget[0].GetWidgetController();

				// With no id, a note tied to the attendee's entity is created and saved. Otherwise
				// the notes are filtered by that id.
				if(entityId == null)
				{
					notesController.CreateNewNoteForRelatedEntity("RelatedEntity", item.Entity);
					notesController.Save();
				}
				else
				{
					notesController.FilterByRelatedEntityID(entityId);
				}

				this.PushController(notesController);
			}
		}
	}
}
