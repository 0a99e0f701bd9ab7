namespace Pelvedor
{
	/// <summary>
	/// A tree node that can open its children by itself when the menu first shows it.
	/// </summary>
	internal class AdvancedTreeNode : TreeNode
	{
		internal bool ExpandAutomatically { get; set; }
	}
}
