/*
 * Shows one list row as a detail screen built from a text layout template. CreateTemplate runs
 * from ViewDidLoad before the first UpdateForm. It turns up to four brace placeholders into label,
 * image, like, map and graph elements, collects the matching data fields and splits off an
 * optional actions part. UpdateForm then either builds the template into MainView or rebinds the
 * existing layout, using one bind action that fills field values, images, maps, graphs and like
 * bars. Next and Previous walk the row list passed to the constructor. UpdateFromApplicationItem
 * refreshes the form when items change from outside, and a "previewUpdate" flag in the widget's
 * property bag makes UpdateForm ask the list widget to reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Foundation;
using UIKit;
using System.Collections.ObjectModel;
using System.Drawing;
using Pelvedor.Controls;
using System.IO;
using Pelvedor.DataModel;
using Microsoft.Xrm.Sdk.Query;
using Pelvedor.New;
using Pelvedor.Scripting;
using CoreGraphics;
using EventKitUI;
using Pelvedor.iOS.Controls;
using System.Runtime.CompilerServices;
using Pelvedor.Controls.Likebar;
using Pelvedor.Controls.MapItems;

namespace Pelvedor
{
	class CMSDetailViewController : WidgetBase, IAMNextPrevious, IAMUpdateable
	{
		/// <summary>
		/// Used when neither the shopping-cart item nor the current container has a detail
		/// container template. Its {0} and {1} are themselves read as placeholders by
		/// CreateTemplate, so each becomes a set of field controls bound to fields named "0" and
		/// "1".
		/// </summary>
		internal const string DefaultDetailTemplate = @"<container direction=""vertical"" height=""wrap_content"" padding=""10""><container width=""fill_parent"" height=""wrap_content"" direction=""vertical"" margin=""0,0,5,0""><label textcolor=""TitleColor"" textalignment=""center"" field=""Name"" fontsize=""16"" bold=""1""></label><label textcolor=""TitleColor"" textalignment=""center"" maxlines=""1"" field=""Category"" fontsize=""15""></label></container><container direction=""vertical"" flex=""1"" width=""fill_parent"" height=""wrap_content"" margin=""0,0,5,0"">{0}</container><grid columns=""3"" width=""fill_parent"">{1}</grid></container>";

		/// <summary>
		/// Copy of the "CurrentDataSource" rows taken in ViewDidLoad; UpdateFromApplicationItem
		/// searches it by name.
		/// </summary>
		private ReadOnlyCollection<CMSListContent> currentCollection;
		/// <summary>
		/// Row found by name in UpdateFromApplicationItem; null when no row matches.
		/// </summary>
		private CMSListContent currentCmsList;
		/// <summary>
		/// The item's data fields named by template placeholders, in placeholder order; the layout
		/// holds the same list, and UpdateForm reuses it when it rebinds an existing layout.
		/// </summary>
		private System.Collections.Generic.List<AMDataField> layoutDataFields;
		private LayoutTemplate layout;
		/// <summary>
		/// Markup for action buttons that HandleFrameLayoutSizeChanged builds once; CreateTemplate
		/// sets it to null when the template lists no actions.
		/// </summary>
		private StringBuilder templateBuilderButtons;
		/// <summary>
		/// Action names after the "&lt;actions&gt;" marker, split on ';'; null when the template
		/// has no such marker.
		/// </summary>
		private List<string> actions;
		/// <summary>
		/// Keeps the action buttons from being built again on later size changes.
		/// </summary>
		private bool didBindActions;
		/// <summary>
		/// An item passed to UpdateFromApplicationItem that is not a CMSListContent. CreateTemplate
		/// takes the detail template from it in preference to the current container, so it only
		/// shapes a template built after it is set.
		/// </summary>
		private ApplicationItem shoppingCartApplicationItem;
		public CMSDetailViewController() : base()
		{
		}

		public CMSDetailViewController(nint ptr) : base(ptr)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			InvokeOnMainThread(() =>
			{
				MainView.BackgroundColor = Pelvedor.Theme.Current.GeneralBackgroundColor.ToUIColor();
				if(Controller != null)
				Controller.Scroller.BackgroundColor = Pelvedor.Theme.Current.GeneralBackgroundColor.ToUIColor();
			});
			// CreateTemplate must run before UpdateForm, which builds Template into MainView and
			// rebinds with layoutDataFields, both set there.
			CreateTemplate();

			// The "CurrentDataSource" property must hold CMSListContent rows; ToList copies them,
			// so later changes to that source do not reach this screen.
			var cl = (IEnumerable<CMSListContent>)Application.CurrentWidget.GetProperty("CurrentDataSource");
			currentCollection = new ReadOnlyCollection<CMSListContent>(cl.ToList());

			// "as bool?" yields null for anything but a boxed bool, so only a stored true skips
			// the first UpdateForm.
			var noUpdate = Application.CurrentWidget.GetProperty("noUpdate") as bool?;

			if (noUpdate == null || noUpdate.HasValue == false || (noUpdate.HasValue && noUpdate == false))
				UpdateForm();

			// Assure that the Controllers scrollview is scrolled to top
			Controller.Scroller.ScrollRectToVisible(new CoreGraphics.CGRect()
			{
				X = 0,
				Y = 0,
				Width = 100,
				Height = 100
			}, false);
		}


		public override void DidRotate(UIInterfaceOrientation fromInterfaceOrientation)
		{
			// With the layout already built, UpdateForm reuses it and only re-applies field
			// values, images and controls.
			this.UpdateForm();
		}

		private void CreateTemplate()
		{
			layoutDataFields = new List<AMDataField>();
			// The layout's DataFields is the very list the loop below fills, so fields added later
			// reach the layout.
			layout = new LayoutTemplate(CurrentItem as CMSListContent) { DataFields = layoutDataFields };
			{
				// The shopping-cart item's template wins over the current container's; each falls
				// back to DefaultDetailTemplate when its attribute is null.
				if (shoppingCartApplicationItem != null)
					Template = shoppingCartApplicationItem.Attributes[StandardApplicationWidgetAttributes.DetailContainerTemplate] != null ? shoppingCartApplicationItem.Attributes[StandardApplicationWidgetAttributes.DetailContainerTemplate].ToString() : DefaultDetailTemplate;
				else
					Template = Application.CurrentContainer.Attributes[StandardApplicationWidgetAttributes.DetailContainerTemplate] != null ? Application.CurrentContainer.Attributes[StandardApplicationWidgetAttributes.DetailContainerTemplate].ToString() : DefaultDetailTemplate;
			}

			// At most four placeholders are replaced; any further one is left in Template
			// unchanged.
			for (int i = 0; i < 4; i++)
			{
				// The result is used like IndexOf: -1 means no placeholder is left.
				var start = Template.NextIndexOf("{");

				if (start == -1)
					break;

				int distance = 0;
				// Counts the opening braces; the closing run must have the same length. Example:
				// "{{Name}}" at position p gives distance 2, start ends at p + 3, templateStart is
				// p + 2 and end is p + 6, the index of "}}".
				while (Template[start++] == '{')
					distance++;

				// start has moved one past the first character after the braces, so the field name
				// starts one before it.
				int templateStart = start - 1;
				int end = Template.IndexOf(new string('}', distance), start);

				// Without a matching closing run the scan stops and the rest of the template stays
				// as it is.
				if (end <= 0)
				{
					break;
				}

				// In the example this takes the four characters "Name" from p + 2. The Remove
				// below then starts at start - distance - 1 = p and removes end - start + 2 ×
				// distance + 1 = 8 characters, exactly "{{Name}}".
				var templateString = Template.Substring(templateStart, end - templateStart);

				// A placeholder reads name;display name;key=value;..., for example
				// "Location;Place;zoomfactor=12".
				var fieldProperties = templateString.Split(';');

				if (fieldProperties.Length == 0)
					continue;

				string fieldName;
				string displayName;
				fieldName = fieldProperties[0];
		
				KeyValuePair<string, string>[] styles = new KeyValuePair<string, string>[] { };

				// If more has been stated, then there is a "Display Name" and some styles
				if (fieldProperties.Length > 1)
				{
					displayName = fieldProperties[1];

					// n carries the '=' position from the first Substring into the second, so each
					// style splits at its first '='. Only zoomfactor is read below: it is parsed
					// as an int and becomes the map's zoom, or 0 when absent.
					int n = 0;

					// Parse styles
					styles = 
						fieldProperties.Skip(2)
						.Select(line => new KeyValuePair<string, string>(
							line.Substring(0, n = line.IndexOf('=')),
							line.Substring(n + 1)))
						.ToArray();

				}

				var cmsListContent = CurrentItem as CMSListContent;

				// Matched by exact name; a placeholder without a matching field adds nothing to
				// layoutDataFields.
				var field = cmsListContent.DataFields.FirstOrDefault(k => k.Name == fieldName);

				if (field != null)
				{
					layoutDataFields.Add(field);
				}

				// The placeholder's controls are bound by its name, whether or not the item has
				// such a data field.
				Template = Template.Remove(start - distance - 1, end - start + (distance << 1) + 1)
					.Insert(start - distance - 1,
						string.Format(@"<label field=""{0}"" margin=""0,0,10,0""/>", fieldName)
						+ string.Format(@"<image adatafield=""{0}"" />", fieldName)
						+ string.Format(@"<like field=""{0}"" storageview=""{1}"" margin=""20,0,0,0"" />", fieldName,
							new Uri(((CMSListContent)CurrentItem).DataProvider.NextProvider.OwningWidget.DataSource).AbsolutePath.Substring(1))
						+ string.Format(@"<map field=""{0}"" zoomfactor=""{1}"" margin=""0,0,10,0""/>", fieldName, 
							styles.Where(p => p.Key == "zoomfactor").Select(p => int.Parse(p.Value)).FirstOrDefault())
						+ string.Format(@"<stocktickergraph  field=""{0}"" width=""fill_parent"" padding=""10"" margin=""0,10,0,10""/>", fieldName));
						
			}

			// Everything after the first "<actions>" marker is the action list; a template with
			// more than one marker yields more than two parts, and then no actions are read.
			var elements = Template.Split(new[] { @"<actions>" }, StringSplitOptions.None);
			Template = elements[0];

			// Remove the root container (first and last line)
			var rootContainerXmlDeclarationEndStart = Template.IndexOf(">"); // reads <container ...>
			// Strips the root element: the text up to its first '>' and the last 12 characters,
			// the length of "</container>". The check requires that first '>' to end before those
			// closing characters.
			var length = Template.Length;

			if ((length > 11) && (length - 11 > rootContainerXmlDeclarationEndStart))
			{
				Template = Template.Substring(rootContainerXmlDeclarationEndStart + 1);
				Template = Template.Remove(Template.Length - 12);
			}

			if (elements.Length == 2)
			{
				actions = elements[1].Split(';').ToList();
			}

			if (actions == null || actions.Count == 0)
			{
				templateBuilderButtons = null;
			}
		}

		protected override void HandleFrameLayoutSizeChanged(System.Drawing.AMSize newSize)
		{
			base.HandleFrameLayoutSizeChanged(newSize);

			// Buttons are built only after a size change, only once, and only when markup exists
			// and actions were read.
			if (templateBuilderButtons != null && actions.Count > 0 && !didBindActions)
			{
				// Build receives the detail's layout but no bind action.
				templateBuilderButtons.ToString().Build(MainView, layout, null);
				didBindActions = true;
			}
		}

		private void UpdateForm()
		{
			ApplicationItem cmsListContent;
			// A fresh ApplicationItem wraps the current row on each call.
			cmsListContent = new ApplicationItem { Source = CurrentItem as CMSListContent };

			// Nothing is shown until a view controller is attached to MainView; bindAction then
			// attaches this controller for later calls.
			if (MainView.AttachedViewController == null)
				return;

			// The bag is also kept in WidgetPropertyBag for the reset at the end. previewUpdate is
			// true only when the bag's "previewUpdate" equals "True", and false when the data
			// source is not a PropertyBag.
			var previewUpdate = (WidgetPropertyBag = Application.CurrentWidget.GetProperty("CurrentDataSource") as PropertyBag) != null ? (bool?)(WidgetPropertyBag.GetValueOrDefault("previewUpdate") == bool.TrueString) : null;
			previewUpdate = previewUpdate ?? false;
			MainView.BackgroundColor = UIColor.FromRGB(240, 240, 240);

			Action<LayoutTemplate> bindAction = (newLayout) =>
			{
				// Hidden fields and image-only fields get no default value. Keys are field names,
				// so two fields with one name make ToDictionary throw.
				newLayout.DefaultFieldValues = cmsListContent
						.DataFields.Where(f => 
							((f.WidgetAttributeBag.HideField ?? false) == false) 
							&& (f.WidgetAttributeBag.ImageOnly == null || !(f.WidgetAttributeBag.ImageOnly ?? false)))
						.ToDictionary(dm => dm.Name, dm =>
					{
						// Map fields to friendly formats
						switch (dm.CMSFieldType)
						{
							case Syteza.CRM.CMS.Widgets.BaseFieldType.Double:
								return dm.FriendlyValue;
							case Syteza.CRM.CMS.Widgets.BaseFieldType.DateTime:
								// Missing dates show "-"; the text " 12:00:00 AM" is cut out, so a
								// midnight value shows only its date part.
								return dm.Value == null || dm.Value == System.DBNull.Value ? "-" : dm.FriendlyValue.Replace(" 12:00:00 AM", string.Empty);

							default:
								// Other types show "-" for empty text; a null FriendlyValue passes
								// through unchanged.
								if (dm.FriendlyValue == String.Empty)
									return "-";
								else
								return dm.FriendlyValue;
						}
					});

				// Only the first file, party-list or image field whose object settings name an
				// image attribute gets an image.
				var dataFieldImage = newLayout.DataFields.Where(dc => dc.AttributeType == Microsoft.Xrm.Sdk.Metadata.AttributeTypeCode.File ||
													   dc.AttributeType == Microsoft.Xrm.Sdk.Metadata.AttributeTypeCode.PartyList ||
													   dc.AttributeType == Microsoft.Xrm.Sdk.Metadata.AttributeTypeCode.Image)
													   .FirstOrDefault(dc => dc.ObjectWidgetSettingsBag != null && !string.IsNullOrWhiteSpace(dc.ObjectWidgetSettingsBag.HasApplicationItemImageAttribute));

				// Just for map fields
				var dataFieldMaps = (from dc in newLayout.DataFields
									 where (dc.AttributeType == Microsoft.Xrm.Sdk.Metadata.AttributeTypeCode.Virtual && dc.HasMapType == true)					 
				                     select dc);

				// Virtual fields are sorted by kind: map fields by HasMapType, graphs and like
				// bars by their parsed type.
				var dataFieldLinechart = from dc in newLayout.DataFields
										 where dc.AttributeType == Microsoft.Xrm.Sdk.Metadata.AttributeTypeCode.Virtual
													   && dc.WidgetAttributeBag.ParsedType == "stocktickergraph"
				                     select dc;

				var dataFieldLike = from dc in newLayout.DataFields
				                     where dc.AttributeType == Microsoft.Xrm.Sdk.Metadata.AttributeTypeCode.Virtual
				                     && dc.WidgetAttributeBag.ParsedType == "like"
				                     select dc;

				if (dataFieldImage != null)
				{
					newLayout.FieldImages[dataFieldImage.Name] = cmsListContent.GetApplicationItemImage(dataFieldImage.Name);
				}

				if (dataFieldMaps != null)
				{
					foreach (var item in dataFieldMaps)
					{
						// Map items are recomputed on every bind, replacing the earlier
						// collection.
						item.ItemWidgetSettingsBag.MapItems = new System.Collections.ObjectModel.ObservableCollection<IMapItem>(
							new SolsaviaMap().GetItems(cmsListContent, Application.CurrentWidget, item));
					}
				}

				if (dataFieldLinechart != null)
				{
					ApplicationItem currentItem = CurrentItem as ApplicationItem;
					foreach (var item in dataFieldLinechart)
					{
						// The graph is built from the attributes and id of CurrentItem read as an
						// ApplicationItem.
						item.ItemWidgetSettingsBag.StockTickerGraph = new StockTickerGraph(item.ItemWidgetSettingsBag.HasSourceEntity, item.ItemWidgetSettingsBag.Template, item.ItemWidgetSettingsBag.HasMinSliderName, item.ItemWidgetSettingsBag.HasMaxSliderName, currentItem.Attributes, currentItem.ApplicationItemId);
					}
				}

				if (dataFieldLike != null)
				{
					foreach (var item in dataFieldLike)
					{
						// Each bind replaces any earlier like bar; its image URL comes from the
						// field's object settings.
						item.ItemWidgetSettingsBag.LikeBarControl = new NewLikeBarControl();
						item.ItemWidgetSettingsBag.LikeBarControl.Template = item.WidgetAttributeBag.Template;
						item.ItemWidgetSettingsBag.LikeBarControl.GetImageUrl += (NewLikeBarControl likebar) =>
						{
							return item.ObjectWidgetSettingsBag.HasApplicationItemImageAttribute;
						};

						item.ItemWidgetSettingsBag.LikeBarControl.BindData(cmsListContent);
					}
				}

				System.Diagnostics.Debug.WriteLine("AttachedViewController" + MainView.AttachedViewController);
				// This satisfies the check at the top of UpdateForm for later calls.
				MainView.AttachedViewController = this;
			};

			// The first call builds the template into MainView. Later calls reuse the built
			// layout, found as the first child of MainView's first child, and only refresh its
			// item and fields.
			if (MainView.AMChildren.Count == 0)
			{
				layout.CMSApplicationItem = cmsListContent;

				Template.Build(MainView, layout, bindAction);

				SynchronizeLayout = true;
			}
			else
			{
				var layoutToUpdate = MainView.AMChildren[0].AMChildren[0];

				layoutToUpdate.CMSApplicationItem = cmsListContent;

				layoutToUpdate.DataFields = layoutDataFields;

				bindAction(layoutToUpdate);
			}


			// Setting the flag back to "False" in the bag makes this a one-time request; the list
			// widget named by the "ListWidgetName" attribute then reloads with its own
			// previewUpdate set.
			if (previewUpdate == true)
			{
				WidgetPropertyBag["previewUpdate"] = bool.FalseString;
				var listWidget = Application.SmartFindWidget(Application.CurrentWidget.Attributes["ListWidgetName"]);

				InvokeOnMainThread(() =>
				{
					listWidget.SetProperty("previewUpdate", true);
					listWidget.Perform("Reload");
				});
			}
		}

		private void AddButton(AMDataField ddField)
		{
			AddButton(ddField.Name, ddField.DisplayName);
		}

		/// <summary>
		/// Appends a button for the field to the action markup unless a view with id "name-Button"
		/// already exists. The container is visible on the field name, and the button text falls
		/// back to the field name when there is no display name.
		/// </summary>
		private void AddButton(string fieldname, string displayname)
		{
			var buttonName = fieldname;

			if (MainView.FindViewById(buttonName + "-Button") != null)
				return;

			templateBuilderButtons.Append(@"<container height=""wrap_content"" width=""fill_parent"" direction=""vertical"" visibleon=""");
			templateBuilderButtons.Append(buttonName);
			templateBuilderButtons.Append(@""" padding=""5"" id=""");
			templateBuilderButtons.Append(buttonName);
			templateBuilderButtons.Append(@"-Button""><squarebutton touchable=""false"" text=""");
			templateBuilderButtons.Append(displayname ?? buttonName);
			templateBuilderButtons.Append(@""" /></container>");

			// The button view exists only after the markup is built, so its touch handler is
			// attached when MainView reports a change of "AMChildrenLength".
			MainView.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == "AMChildrenLength")
				{
					DWButton b = null;

					if (MainView.FindViewById(buttonName + "-Button") != null && b == null)
					{
						b = MainView.FindViewById(buttonName + "-Button") as DWButton;

						b.TouchUpInside += (s2, e2) =>
						{
							InvokeOnMainThread(() =>
							{
								// Reads the layout at MainView's first child's first child, the
								// same place UpdateForm rebinds, and passes that field's current
								// value on as the widget's "Value" before firing "OnSelect".
								var layout = MainView.AMChildren[0].AMChildren[0];
								Application.CurrentWidget.SetProperty("Value", layout.FieldValues[buttonName]);
								Application.PerformTrigger("OnSelect");
							});
						};
					}

				}
			};
		}


		public System.Collections.IList CurrentCollection
		{
			get;
		}

		public object CurrentItem
		{
			get;
		}

		/// <summary>
		/// The detail of the row among the rows of its list (as the list's row tap opens it).
		/// </summary>
		internal CMSDetailViewController(CMSListContent row, System.Collections.IList rows) : base()
		{
			CurrentItem = row;
			CurrentCollection = rows;
		}

		/// <summary>
		/// The layout the detail is built from, the screen that holds its scroller, whether the
		/// layout follows the data, and the list screen's settings.
		/// </summary>
		string Template { get; set; }

		/// <summary>
		/// Non-null exactly when MainView exists; Controller.Scroller is then MainView itself.
		/// </summary>
		CMSDetailViewController Controller { get { return MainView == null ? null : this; } }

		UIScrollView Scroller { get { return MainView; } }

		bool SynchronizeLayout { get; set; }

		PropertyBag WidgetPropertyBag { get; set; }

		public event EventHandler DidFinishFetchingItems;

		public void Initialize(ApplicationItem item)
		{
			UpdateFromApplicationItem(item);
			// Listeners hear of the item only after the update has run.
			DidFinishFetchingItems?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// An item of the row after (or before) the shown one; null at either end.
		/// </summary>
		ApplicationItem Sibling(int step)
		{
			// Example: with three rows and the current one at index 2, Next gives index 3, which
			// equals Count, so null; Previous from index 0 gives -1, also null. A current item
			// missing from the list has IndexOf -1, so Next returns the first row.
			var index = CurrentCollection == null ? -1 : CurrentCollection.IndexOf(CurrentItem) + step;
			return index < 0 || CurrentCollection == null || index >= CurrentCollection.Count ? null : new ApplicationItem { Source = (CMSListContent)CurrentCollection[index] };
		}

		public ApplicationItem Next { get { return Sibling(1); } }

		public ApplicationItem Previous { get { return Sibling(-1); } }

		public void UpdateFromApplicationItem(ApplicationItem newItem)
		{
			if (newItem == null)
				return;

			// A CMSListContent refreshes at once, after currentCmsList is looked up by comparing
			// row names with the text of newItem.Wrapped.
			if (newItem is CMSListContent)
			{
				currentCmsList = currentCollection.FirstOrDefault((c) => c.Name == newItem.Wrapped.ToString());
				UpdateForm();

				return;
			}

			shoppingCartApplicationItem = newItem;

			WidgetPropertyBag = Application.CurrentWidget.GetProperty("CurrentDataSource") as PropertyBag;
			var previewUpdate = WidgetPropertyBag != null ? (bool?)(WidgetPropertyBag.GetValueOrDefault("previewUpdate") == bool.TrueString) : null;
			previewUpdate = previewUpdate != null ? previewUpdate.Value : false;

			// Any other item redraws the form only when the data source bag carries
			// "previewUpdate" set to "True".
			if (false == previewUpdate.Value)
				return;

			UpdateForm();
		}


		private void HandleButtonSelected(object s, EventArgs e)
		{
			
		}

		private void HandleTwitterSelected(object s, EventArgs e)
		{
		
		}

		private void HandleShareSelected(object s, EventArgs e)
		{
	
		}

		private void HandleReadXSelected(object s, EventArgs e)
		{
			
		}
	}
}
