using System;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor.Widgets.Notes
{
	/// <summary>
	/// A notes screen: it edits one note ("Entity" of its data context), a row of its item's list
	/// that relates to another entity by a field of the note.
	/// </summary>
	[Foundation.Preserve(AllMembers = true)]
	class NoteController : WidgetBase
	{
		public NoteController(IntPtr ptr) : base(ptr)
		{
		}

		public NoteController()
		{
		}

		/// <summary>
		/// A new note, kept in the item's list, related to the entity through the field named.
		/// </summary>
		internal void CreateNewNoteForRelatedEntity(string relationName, Entity entity)
		{
			var note = new CMSListContent();
			if (this.ApplicationItem != null)
				note.ApplicationItemId = this.ApplicationItem.Identifier;
			note["Id"] = Guid.NewGuid().ToString();
			note[relationName + "ID"] = entity.Identity.ID;
			this.ApplicationItem?.DataSource?.ObjectList?.Add(note);
			this.DataContext["Entity"] = note;
		}

		/// <summary>
		/// Stores the note being edited.
		/// </summary>
		internal void Save()
		{
			var note = this.DataContext["Entity"] as CMSListContent;
			if (note != null)
				note.Save();
		}

		/// <summary>
		/// The note being edited is the row of the item's list whose RelatedEntityID is the id.
		/// </summary>
		internal void FilterByRelatedEntityID(string entityId)
		{
			var list = this.ApplicationItem == null || this.ApplicationItem.DataSource == null ? null : this.ApplicationItem.DataSource.ObjectList;
			this.DataContext["Entity"] = list == null ? null : list.FirstOrDefault(c => Convert.ToString(c["RelatedEntityID"]) == entityId);
		}
	}
}
