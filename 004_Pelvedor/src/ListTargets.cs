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

		internal static ListTargets Items (object parent)
		{
			return new ListTargets { Parent = parent };
		}
	}
}
