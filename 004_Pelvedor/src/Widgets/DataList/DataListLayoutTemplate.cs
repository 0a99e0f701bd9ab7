using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CoreGraphics;
using UIKit;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The form of a data list's detail page: built from a layout string into its container (a
	/// scroll view), and built again only when the string changes. Besides the layout elements it
	/// takes the DataList ones: &lt;container direction='..'&gt; and &lt;label field='..'/&gt;.
	/// </summary>
	class DataListLayoutTemplate : LayoutTemplate, IExtendedLayoutTemplate
	{
		static readonly Dictionary<string, string> extensions = new Dictionary<string, string>();

		UIView container;
		LayoutDefinition definition;
		readonly Dictionary<string, UIView> namedControls = new Dictionary<string, UIView>();

		/// <summary>
		/// Makes the DataList elements known; more than one call changes nothing.
		/// </summary>
		internal static void AddExtensions()
		{
			lock (extensions)
			{
				extensions["container"] = "LinearLayout";
				extensions["label"] = "Label";
			}
		}

		internal UIView Container
		{
			set { container = value; }
		}

		internal CGRect Frame
		{
			get { return Root != null ? Root.Frame : (container != null ? container.Bounds : CGRect.Empty); }
		}

		/// <summary>
		/// The views of the form by their id.
		/// </summary>
		internal Dictionary<string, UIView> NamedControls
		{
			get { return namedControls; }
		}

		internal bool NeedUpdateString(string layout)
		{
			return Root == null || layout != StringRepresentation;
		}

		/// <summary>
		/// Builds the form of the layout string in place of the one shown.
		/// </summary>
		internal void SetupFromString(string layout, Action<string, object> updateValue = null)
		{
			if (Root != null)
				Root.RemoveFromSuperview();
			VisualRoot = null;
			Controls.Clear();
			Bindings.Clear();
			InputControls.Clear();
			namedControls.Clear();
			definition = LayoutDefinition.Parse(ToLayoutXml(layout));
			LayoutManager.Current.Build(this, definition, container);
			StringRepresentation = layout;
			foreach (var control in Controls)
			{
				var view = control.Value.View as UIView;
				if (view != null)
					namedControls[control.Key] = view;
			}
		}

		/// <summary>
		/// Shows the values of the data object (the row) in the form; each named view goes to
		/// updateValue.
		/// </summary>
		internal void UpdateString(string layout, Action<string, object> updateValue)
		{
			DataBind(DataObject);
			if (updateValue != null)
				foreach (var control in namedControls)
					updateValue(control.Key, control.Value);
			UpdateScrollView();
		}

		/// <summary>
		/// The element of the layout with the id; null when there is none.
		/// </summary>
		internal object GetNamedElement(string name)
		{
			return definition == null ? null : Find(definition, name);
		}

		static LayoutDefinition Find(LayoutDefinition cell, string name)
		{
			if (cell.Id == name)
				return cell;
			return cell.Children == null ? null : cell.Children.Select(child => Find(child, name)).FirstOrDefault(found => found != null);
		}

		public void UpdateScrollView()
		{
			var scrollView = container as UIScrollView;
			if (scrollView != null && Root != null)
				scrollView.ContentSize = new CGSize(scrollView.Bounds.Width, Root.Frame.Bottom);
		}

		/// <summary>
		/// The layout string as the layout manager reads it: the DataList elements become layout
		/// elements across the width, a label shows its field, and the whole sits in a template.
		/// </summary>
		internal static string ToLayoutXml(string layout)
		{
			AddExtensions();
			var root = XElement.Parse(layout);
			foreach (var element in root.DescendantsAndSelf().ToList())
			{
				string ui;
				lock (extensions)
				{
					if (!extensions.TryGetValue(element.Name.LocalName, out ui))
						continue;
				}
				element.Name = element.Name.Namespace + ui;
				Rename(element, "direction", "orientation");
				var field = element.Attribute("field");
				if (field != null)
				{
					element.SetAttributeValue("text", "{" + field.Value + "}");
					field.Remove();
				}
				if (element.Attribute("layout_width") == null)
					element.SetAttributeValue("layout_width", "match_parent");
				if (element.Attribute("layout_height") == null)
					element.SetAttributeValue("layout_height", "wrap_content");
			}
			if (root.Name.LocalName != "template")
				root = new XElement("template", root);
			return root.ToString(SaveOptions.DisableFormatting);
		}

		static void Rename(XElement element, string name, string newName)
		{
			var attribute = element.Attribute(name);
			if (attribute == null)
				return;
			element.SetAttributeValue(newName, attribute.Value);
			attribute.Remove();
		}
	}
}
