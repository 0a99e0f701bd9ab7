using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// A node of a menu tree: a title, the application items it opens and its child nodes. Every
	/// application item is a node, so a menu row and the item it opens are one object; for an item
	/// the title and recognizer default to its caption and name.
	/// </summary>
	internal class TreeNode : AMObject
	{
		readonly List<TreeNode> nodes = new List<TreeNode>();

		string title;
		internal string Title
		{
			get { return title ?? (this as ApplicationItem)?.Caption; }
			set { title = value; }
		}

		string recognizer;
		/// <summary>
		/// The key that identifies the page a node opens; an item's name when not set.
		/// </summary>
		internal string Recognizer
		{
			get { return recognizer ?? (this as ApplicationItem)?.Name; }
			set { recognizer = value; }
		}

		internal IdentityType RecognizerType { get; set; }

		internal string Identity { get; set; }

		internal IdentityType IdentityType { get; set; }

		internal NodeType NodeType { get; set; }

		/// <summary>
		/// The application items the node opens; the first one is its menu row.
		/// </summary>
		internal List<ApplicationItem> Items { get; set; }

		internal bool IsExpanded { get; set; }

		/// <summary>
		/// Raised when the menu shows the node again (e.g. after a reload), so it can refresh its row.
		/// </summary>
		internal EventHandler Navigate { get; set; } = delegate { };

		/// <summary>
		/// The item chosen through this row, null while it is not selected.
		/// </summary>
		internal ApplicationItem Selected { get; set; }

		internal UIColor HighlightColor { get; set; }

		internal UIColor HighlightIconColor { get; set; }

		internal UIColor StaticHighlightColor { get; set; }

		/// <summary>
		/// Whether the opened page draws its own header, so the menu's top image is hidden.
		/// </summary>
		internal bool ShowOnContent { get; set; }

		internal OpenType OpenType { get; set; }

		/// <summary>
		/// How a web link of the node is opened: "iOSinside" shows it in the app.
		/// </summary>
		internal string URLHandlingMethod { get; set; }

		/// <summary>
		/// The widget that shows this node's menu.
		/// </summary>
		internal UIViewController ParentWidget { get; set; }

		/// <summary>
		/// The mark shown beside the selected row of a menu with icons on the right; on devices
		/// other than a tablet the mark without an icon.
		/// </summary>
		internal static readonly ApplicationItem SelectedListItem = new ApplicationItem { Name = "SelectedListItem", Image = "Icons/Selected" };

		internal static readonly ApplicationItem SelectedListItemNoIconTablet = new ApplicationItem { Name = "SelectedListItem" };

		/// <summary>
		/// The name of the controller class that shows the item; items with the same name share a
		/// kind of screen. Null when the item has no controller.
		/// </summary>
		internal static string GetCtrlDescriptorPropertyname(ApplicationItem item)
		{
			var type = item == null ? null : item.ControllerType;
			return type == null ? null : type.FullName;
		}

		/// <summary>
		/// Where the menu that shows this item puts its icons (its MenuIconPosition property).
		/// </summary>
		internal string MenuIconPosition
		{
			get { return Property("MenuIconPosition") ?? MenuLayoutData.ICONPOS_LEFT; }
		}

		/// <summary>
		/// The width of the icons of the menu that shows this item (its MenuIconWidth property).
		/// </summary>
		internal nfloat ICON_OFFSET
		{
			get
			{
				float value;
				return float.TryParse(Property("MenuIconWidth"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 44f;
			}
		}

		internal bool VisibleMenuSelectionIndication
		{
			get
			{
				bool value;
				return !bool.TryParse(Property("VisibleMenuSelectionIndication"), out value) || value;
			}
		}

		string Property(string key)
		{
			var item = this as ApplicationItem;
			return item == null ? null : item[key];
		}

		internal IEnumerable<TreeNode> Nodes { get { return nodes; } }

		internal int Count { get { return nodes.Count; } }

		internal TreeNode this[int index] { get { return nodes[index]; } }

		/// <summary>
		/// The child node whose items show the given widget; null when none does.
		/// </summary>
		internal TreeNode this[string widget]
		{
			get { return nodes.FirstOrDefault(n => n.Items != null && n.Items.Any(i => i.Widget == widget)); }
		}

		internal void Add(TreeNode node)
		{
			nodes.Add(node);
		}

		/// <summary>
		/// The child node holding the given item, null when no child holds it.
		/// </summary>
		internal TreeNode Child(ApplicationItem item)
		{
			return nodes.FirstOrDefault(n => n.Items != null && n.Items.Contains(item));
		}

		/// <summary>
		/// Lets go of the child nodes, the items and the handlers.
		/// </summary>
		internal void Dispose()
		{
			nodes.Clear();
			Items = null;
			Navigate = null;
			Selected = null;
			ParentWidget = null;
		}
	}
}
