using System;
using Foundation;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Draws menu rows: the node's title, then whatever an app-specific look adds.
	/// </summary>
	internal static class CustomAppearanceHook
	{
		/// <summary>
		/// An app-specific look for menu rows; null keeps the plain row.
		/// </summary>
		internal static Action<TreeNode, UITableViewCell, NSIndexPath> Hook { get; set; }

		internal static void DrawCell(TreeNode node, UITableViewCell cell, NSIndexPath index)
		{
			cell.TextLabel.Text = node.Title;
			Hook?.Invoke(node, cell, index);
		}
	}
}
