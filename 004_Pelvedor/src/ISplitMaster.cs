namespace Pelvedor
{
	/// <summary>
	/// A screen that can be the master side of a split view, choosing what the detail side shows.
	/// </summary>
	internal interface ISplitMaster
	{
		bool IsMaster { set; }

		bool CanBeMaster { get; }
	}
}
