namespace Pelvedor
{
	/// <summary>
	/// What choosing a menu node does.
	/// </summary>
	internal enum NodeType
	{
		Normal,
		NormalNoWidget,
		Multitask,
		Navigation,
		URLPage,
		ExpandableNode
	}
}
