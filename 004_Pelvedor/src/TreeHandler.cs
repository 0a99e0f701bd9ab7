using System;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Drives a menu tree: reports the node a person chooses, remembers the start page and the
	/// page that sub menus move to.
	/// </summary>
	internal class TreeHandler
	{
		/// <summary>
		/// Raised with the node a person chose.
		/// </summary>
		internal event Action<TreeNode> OnNodeSelect;

		internal TreeMenuType MenuType { get; set; }

		/// <summary>
		/// The item that every sub menu opens instead of its own page; null when not configured.
		/// </summary>
		internal ApplicationItem SubMenuMoveTo { get; set; }

		internal bool SubMenuMoveToConfigured
		{
			get { return SubMenuMoveTo != null; }
		}

		/// <summary>
		/// The width of the node column; 0 while the tree has not been laid out.
		/// </summary>
		internal nfloat NodeWidth { get; set; }

		/// <summary>
		/// The title of the node shown first.
		/// </summary>
		internal string StartPage { get; private set; }

		internal TreeNode SelectedNode { get; private set; }

		/// <summary>
		/// The controller of the configured move-to page, bound for the widget of the chosen sub
		/// menu; null when none is configured.
		/// </summary>
		internal UIViewController LoadSubMenuMoveToWidget(string widget)
		{
			if (SubMenuMoveTo == null)
				return null;
			var controller = SubMenuMoveTo.LoadViewController();
			if (controller != null && controller.Title == null)
				controller.Title = widget;
			return controller;
		}

		/// <summary>
		/// Forgets the chosen node and the layout, so the next selection is taken afresh.
		/// </summary>
		internal void Invalidate()
		{
			SelectedNode = null;
			NodeWidth = 0;
		}

		internal void SetStartPage(string title)
		{
			StartPage = title;
		}

		/// <summary>
		/// Chooses the node: remembers it and reports it to OnNodeSelect.
		/// </summary>
		internal void Select(TreeNode node)
		{
			SelectedNode = node;
			OnNodeSelect?.Invoke(node);
		}
	}
}
