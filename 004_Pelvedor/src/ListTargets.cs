namespace Pelvedor
{
	/// <summary>
	/// What a content list loads: all tracks, or the items of a parent.
	/// </summary>
	internal class ListTargets
	{
		/// <summary>
		/// The item whose items are loaded; null for all.
		/// </summary>
		internal object Parent { get; private set; }

		internal static ListTargets Tracks ()
		{
			return new ListTargets ();
		}

		/// <summary>
		/// The target of lists of items (none named).
		/// </summary>
		internal static ListTargets Items ()
		{
			return Items (null);
		}

		/// <summary>
		/// The id a list names its target by.
		/// </summary>
		internal string TargetId
		{
			get { return Parent == null ? "Items" : "Items:" + Parent; }
		}

		internal static ListTargets Items (object parent)
		{
			return new ListTargets { Parent = parent };
		}
	}
}
