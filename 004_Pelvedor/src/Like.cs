using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The user's like of a content, kept among the content's own contents.
	/// </summary>
	internal class Like
	{
		internal List<object> Owner { get; set; }

		/// <summary>
		/// Puts the other like in this one's place, just before it.
		/// </summary>
		internal void MoveItemBeforeAnotherInSameParent(Like other)
		{
			if (Owner == null)
				return;
			other.Owner = Owner;
			Owner.Insert(Owner.IndexOf(this), other);
		}

		/// <summary>
		/// Takes the like from its content.
		/// </summary>
		internal void Delete(bool notify)
		{
			if (Owner != null)
				Owner.Remove(this);
			Owner = null;
		}
	}
}
