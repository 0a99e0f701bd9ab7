using System.Collections.Generic;
using System.Text.RegularExpressions;
using Foundation;
using UIKit;
using System;
using Pelvedor.Scripting;

namespace Pelvedor
{
	class LayoutTemplate: IDisposable
	{
		/// <summary>
		/// Rewrite rules applied in array order to turn loose markup into parseable XML: escape
		/// stray quotes, lowercase names, strip CDATA or comment wrappers inside script and style,
		/// and drop whitespace between tags and before "/&gt;".
		/// </summary>
		private static readonly KeyValuePair<Regex,MatchEvaluator>[] Html2Xml = new KeyValuePair<Regex,MatchEvaluator>[] {
			new KeyValuePair<Regex,MatchEvaluator>(new Regex(@"(=[^""']*)""(?=[^""']*[>""'])|(?<=<!--[^<>]*)""(?=[^<>]*-->)"), m => m.Value.Replace("\"","&quot;")),
			new KeyValuePair<Regex,MatchEvaluator>(new Regex(@"(=[^""']*)'(?=[^""']*[>""'])|(?<=<!--[^<>]*)'(?=[^<>]*-->)"), m => m.Value.Replace("'","&apos;")),
			new KeyValuePair<Regex,MatchEvaluator>(new Regex(@"(?<=\s)[a-zA-Z_][-.0-9a-zA-Z_]*(?=[\s/=<>])"), m => m.Value.ToLowerInvariant()), 
			new KeyValuePair<Regex,MatchEvaluator>(new Regex(@"(?<=<(script|style)[^<>]*>)(?:\s*<!\[CDATA\[|<!--)|(?:\]\]>|-->)\s*(?=</(?:script|style)>)"), m => string.Empty),
			new KeyValuePair<Regex,MatchEvaluator>(new Regex(@"(?<=\s|\s/=""')[a-zA-Z_][-.0-9a-zA-Z_]*(?=\s*=(\s*""[^""]*""|\s*'[^']*'))"), m => m.Value.ToLowerInvariant()), 
			new KeyValuePair<Regex,MatchEvaluator>(new Regex(@">\s+<"), m => "><"),
			new KeyValuePair<Regex,MatchEvaluator>(new Regex(@"\s+/>"), m => "/>"),
		};

        internal static string EmptyDefinition = @"<template xmlns='http://android.schemas.com' />";

		private Dictionary<string, Scripting.ControlProxy> controls = new Dictionary<string, ControlProxy>();
		private List<IInputControl> inputControls = new List<IInputControl>();
		private List<Expressions.Assignment> bindings = new List<Expressions.Assignment>();
		private DWFrameLayout visualRoot;
        private CMSListContent boundObject;

		public DWFrameLayout VisualRoot { 
			set { visualRoot = value; }
		}

		/// <summary>
		/// The layout the template's views were built in; null before a build.
		/// </summary>
		public DWFrameLayout Root { get { return visualRoot; } }

		/// <summary>
		/// The padding of the template's layout; zero before a build.
		/// </summary>
		public DWPadding Padding { get { return visualRoot != null ? visualRoot.Padding : DWPadding.Zero; } }

		public CMSListContent BoundObject { 
			get { return boundObject; }
			private set { boundObject = value; }
		}

		public Style Style {
			get { return _style; }
			set {  
				_style = value; 
			}
		}

        /// <summary>
        /// Shared across all templates and keyed by an integer, so entries outlive any single
        /// instance.
        /// </summary>
        internal static Dictionary<int, LayoutDefinition> _cache = new Dictionary<int, LayoutDefinition>();

		private Style _style;

		public List<Expressions.Assignment> Bindings { get { return bindings; } }

		public Dictionary<string, ControlProxy> Controls { get { return controls; } }

		public List<IInputControl> InputControls { get { return inputControls; } }

        bool showLayout;
		public bool ShowLayout {
			set { 
				// Setting the flag only schedules a redraw; it is ignored until a root view is
				// assigned.
				showLayout = value; 
				if (visualRoot != null)
					visualRoot.SetNeedsDisplay ();
			}
		}

        Pelvedor.Scripting.ScriptEngine script;
		/// <summary>
		/// The screen's script: every control registered so far, and every one registered later,
		/// is known to it by its name.
		/// </summary>
		public ScriptEngine Script {
			set {
				script = value;
				if (script != null)
					foreach (var control in controls)
						script.AddVariable (control.Key, control.Value);
			}
		}

		/// <summary>
		/// The data item of the last DataBind; null before the first one.
		/// </summary>
		public object CurrentData { get; private set; }

		/// <summary>
		/// Runs the script's handlers of the event of the named control, e.g. "Click" of a button.
		/// </summary>
		internal void RaiseControlEvent(string name, string eventName)
		{
			if (script != null)
				script.ExecuteEvent (name, eventName, null);
		}

        /// <summary>
        /// Shared lock object for all instances, so parsing guarded by it is serialized across
        /// templates.
        /// </summary>
        static object _xmlParseLock = new object();
        bool firstTime = true;

        public LayoutTemplate(CMSListContent activeItem = null)
        {
            boundObject = activeItem;
		}

		/// <summary>
		/// The layout XML the template is made from (see LoadContent).
		/// </summary>
		internal string SourceXml { get; set; }

		/// <summary>
		/// Gives the value of a name the layout shows.
		/// </summary>
		internal event Func<string, object> ResolveDataSource;

		/// <summary>
		/// The view of the layout: built from its XML when the layout manager reads it, else empty.
		/// </summary>
		internal UIKit.UIView LoadContent()
		{
			var view = new SubviewPlaceholder();
			if (SourceXml != null)
			{
				try
				{
					LayoutManager.Current.Build(this, LayoutDefinition.Parse(Widgets.DataList.DataListLayoutTemplate.ToLayoutXml(SourceXml)), view);
					UpdateElementsFromDataSource(null);
				}
				catch (Exception ex)
				{
					Console.WriteLine("layout not read: " + ex.Message);
				}
			}
			return view;
		}

		/// <summary>
		/// The layout shows the values its data source gives (bound without a row).
		/// </summary>
		internal void UpdateElementsFromDataSource(ApplicationContext context)
		{
			if (ResolveDataSource != null)
				DataBind(ResolveDataSource);
		}

		/// <summary>
		/// A template of the named kind (e.g. "sfc_feed_collection_cell"), whose views Apply builds.
		/// </summary>
		public LayoutTemplate(string name)
		{
			TemplateName = name;
		}

		internal string TemplateName { get; private set; }

		/// <summary>
		/// A template of the layout markup, with the name it is kept under.
		/// </summary>
		public LayoutTemplate(string template, string name)
		{
			StringRepresentation = template;
			TemplateName = name;
		}

		Action<LayoutDefinition> initializer;
		CoreGraphics.CGRect bounds;

		/// <summary>
		/// Sets how the template is made again (the initializer) and the bounds it is shown in.
		/// </summary>
		internal void Initialize(Action<LayoutDefinition> initializer, CoreGraphics.CGRect bounds)
		{
			this.initializer = initializer;
			this.bounds = bounds;
		}

		internal void Initialize(Action<LayoutDefinition> initializer)
		{
			this.initializer = initializer;
		}

		/// <summary>
		/// The element the template is evaluated for; one with no attributes until one is set.
		/// </summary>
		internal LayoutElement Element
		{
			get { return element ?? (element = new LayoutElement(LayoutElement.TemplateLayoutKey, new Dictionary<string, string>())); }
			set { element = value; }
		}

		LayoutElement element;

		/// <summary>
		/// The view of the template for its element: a label for each {element:name} place whose
		/// value is text (a value that is a script is not shown); null when nothing is shown.
		/// </summary>
		internal UIView Evaluate()
		{
			if (StringRepresentation == null)
				return null;
			var view = new UIView(new CoreGraphics.CGRect(0, 0, bounds.Width > 0 ? bounds.Width : UIScreen.MainScreen.Bounds.Width, 0));
			foreach (Match place in Regex.Matches(StringRepresentation, @"\{element:(\w+)\}"))
			{
				string value;
				if (!Element.Attributes.TryGetValue(place.Groups[1].Value, out value) || string.IsNullOrEmpty(value) || value.StartsWith("Script:", StringComparison.Ordinal))
					continue;
				var frame = view.Frame;
				view.AddSubview(new DWLabel(new CoreGraphics.CGRect(5, frame.Height, frame.Width - 10, 30)) { Text = value });
				view.Frame = new CoreGraphics.CGRect(frame.X, frame.Y, frame.Width, frame.Height + 30);
			}
			return view.Subviews.Length > 0 ? view : null;
		}

		/// <summary>
		/// Shows the evaluated view in the target, in place of what it showed.
		/// </summary>
		internal void AttachLayout(UIView target, UIView layout)
		{
			if (target == null)
				return;
			foreach (var view in target.Subviews)
				view.RemoveFromSuperview();
			target.Frame = new CoreGraphics.CGRect(target.Frame.X, target.Frame.Y, layout.Frame.Width, layout.Frame.Height);
			target.AddSubview(layout);
		}

		List<int> viewTags = new List<int>();

		/// <summary>
		/// The tags of the views the last Apply built that carry one, in their order in the view tree.
		/// </summary>
		internal IList<int> ViewTags { get { return viewTags; } }

		/// <summary>
		/// Builds the views of the layout (its XML) in the view; their tags become ViewTags.
		/// </summary>
		internal void Apply(UIView target, string layout)
		{
			var before = new HashSet<UIView>(ViewTree(target));
			LayoutManager.Current.Build(this, LayoutDefinition.Parse(layout), target);
			viewTags = new List<int>();
			foreach (var view in ViewTree(target))
				if (!before.Contains(view) && view.Tag != 0)
					viewTags.Add((int)view.Tag);
		}

		static IEnumerable<UIView> ViewTree(UIView view)
		{
			foreach (var child in view.Subviews) {
				yield return child;
				foreach (var inner in ViewTree(child))
					yield return inner;
			}
		}

		public void ExecuteEvent(string name, string eventName) 
		{
			if (script != null) {
				// The script handler name is the event name with "_Click" appended, so an event
				// "save" runs "save_Click".
				var action = eventName + "_Click";
				string field;
				string data;
				// A name ending in a bracketed part yields a field and its data; when the field is
				// empty the script runs with no arguments.
				Pelvedor.Text.TextProcessor.GetLastBracket(name, out field, out data);
				var arg = new Dictionary<string,object>();
				if (!string.IsNullOrEmpty(field))
					arg.Add(field, data);
				foreach (var a in arg)
					script.AddVariable (a.Key, a.Value);
				script.ExecuteEvent (name, action, null);
			}
		}

		public void RegisterControl(string name, ControlProxy control)
		{
            // The first control registered under a name wins; later registrations with the same
            // name are ignored.
            if(!controls.ContainsKey(name)) {
			    controls.Add (name, control);
				if (script != null)
					script.AddVariable (name, control);
			}
		}

		public void RegisterBinding(Expressions.Assignment binding)
		{
			bindings.Add (binding);
			// Bindings whose target takes input are also tracked so Submit can reach them.
			if (binding.OrigTarget is IInputControl)
				inputControls.Add (binding.OrigTarget as IInputControl);
		}

		public void DataBind(object data, bool measureCellSizeMode = false)
		{
			CurrentData = data;
			foreach (var binding in bindings.ToArray())
			{
				// The binding's own measure mode is restored even if evaluation throws, so a
				// measuring pass never leaks into a normal bind.
				bool prevMeasurePartial = binding.MeasureCellSizeMode;
				binding.MeasureCellSizeMode = measureCellSizeMode;
				try
				{
					binding.Evaluate (data);
				}
				finally
				{
					binding.MeasureCellSizeMode = prevMeasurePartial;
				}
			}
		}

		public void Submit()
		{
			// Submits every input control in registration order.
			foreach(var input in InputControls)
				input.Bind();
		}


		internal void SetNeedsLayout()
		{
			if (visualRoot != null)
				visualRoot.SetNeedsLayout ();
		}

        public void Dispose()
        {
            this.DisposeWhenInactive ();
        }

        protected virtual void Dispose(bool disposing)
        { }

		/// <summary>
		/// The data the template shows.
		/// </summary>
		internal object DataObject { get; set; }

		/// <summary>
		/// The layout string the template is built from; null before one is set.
		/// </summary>
		internal string StringRepresentation { get; set; }

		/// <summary>
		/// The screen that shows the template and updates it with its item.
		/// </summary>
		internal IAMUpdateable UpdateableEnvironment { get; private set; }

		internal void RegisterEnvironment(IAMUpdateable environment)
		{
			UpdateableEnvironment = environment;
		}

		/// <summary>
		/// The rows of the template, each holding the view it shows.
		/// </summary>
		internal List<TemplateRow> Rows { get; } = new List<TemplateRow>();

		/// <summary>
		/// The template bound to the object's values.
		/// </summary>
		internal LayoutTemplate GenerateLink(CMSListContent obj)
		{
			DataBind(obj);
			return this;
		}
    
		nfloat templateWidth, rowHeight;

		/// <summary>
		/// A template of rows of the width, each at least rowHeight high, showing the default
		/// fields.
		/// </summary>
		public LayoutTemplate(nfloat width, nfloat rowHeight)
		{
			templateWidth = width;
			this.rowHeight = rowHeight;
		}

		/// <summary>
		/// The values (by field name) the template's fields show where the bound item has none.
		/// </summary>
		public void Substitute(Dictionary<string, string> values)
		{
			DefaultFieldValues = values;
		}

		/// <summary>
		/// The value each field shows where the bound item has none.
		/// </summary>
		public Dictionary<string, string> DefaultFieldValues { get; set; }

		/// <summary>
		/// The fields the template shows, one row each, in this order.
		/// </summary>
		public List<string> DefaultFieldNames { get; set; }

		/// <summary>
		/// Raised when a row of a built instance is tapped.
		/// </summary>
		public event EventHandler OnSelect;

		/// <summary>
		/// Builds an instance of the template for the item (or the default values when null): a
		/// label per default field under one another; hands it to built.
		/// </summary>
		public void Update(CMSListContent item, Action<LayoutTemplate> built)
		{
			var instance = new LayoutTemplate(templateWidth, rowHeight)
			{
				DefaultFieldValues = DefaultFieldValues,
				DefaultFieldNames = DefaultFieldNames,
			};
			instance.boundObject = item;
			var root = new DWFrameLayout(new CoreGraphics.CGRect(0, 0, templateWidth, 0));
			nfloat y = 0;
			foreach (var name in DefaultFieldNames ?? new List<string>())
			{
				string value = null;
				if (item != null && item[name] != null)
					value = item[name].ToString();
				else if (DefaultFieldValues != null)
					DefaultFieldValues.TryGetValue(name, out value);
				var label = new DWLabel(new CoreGraphics.CGRect(0, y, templateWidth, rowHeight)) { Text = value };
				var row = new UIView(new CoreGraphics.CGRect(0, y, templateWidth, rowHeight)) { Tag = -1 };
				label.Frame = new CoreGraphics.CGRect(0, 0, templateWidth, rowHeight);
				row.AddSubview(label);
				row.AddGestureRecognizer(new UITapGestureRecognizer(() => instance.OnSelect?.Invoke(instance, EventArgs.Empty)));
				root.AddSubview(row);
				y += rowHeight;
			}
			root.Frame = new CoreGraphics.CGRect(0, 0, templateWidth, y);
			instance.visualRoot = root;
			built?.Invoke(instance);
		}

		/// <summary>
		/// Builds an instance again with the field values of the other template (when given); hands
		/// it and its root view to built.
		/// </summary>
		public void Update(LayoutTemplate values, Action<LayoutTemplate, UIView> built)
		{
			if (values != null)
				DefaultFieldValues = values.DefaultFieldValues;
			Update(null, instance => built?.Invoke(instance, instance.Root));
		}

		UIView parentView;
		string templateDefinition;

		/// <summary>
		/// The data fields the template shows, the images of its image fields by name, the item it
		/// shows and the layouts built in it.
		/// </summary>
		internal List<DataModel.AMDataField> DataFields { get; set; } = new List<DataModel.AMDataField>();

		internal Dictionary<string, UIImage> FieldImages { get; } = new Dictionary<string, UIImage>();

		internal ApplicationItem CMSApplicationItem { get; set; }

		internal List<LayoutTemplate> AMChildren { get; } = new List<LayoutTemplate>();

		/// <summary>
		/// The values the template shows, by field name.
		/// </summary>
		internal Dictionary<string, string> FieldValues { get { return DefaultFieldValues ?? new Dictionary<string, string>(); } }

		/// <summary>
		/// A template of the width that shows its data in the parent view, built from the layout
		/// string (DataList elements) each time its data is set.
		/// </summary>
		public LayoutTemplate(float width, UIView parent, bool measureOnly, string template)
		{
			templateWidth = width;
			parentView = parent;
			templateDefinition = template;
		}

		/// <summary>
		/// Shows the first of the data (a row) in the parent view: the views of the template are
		/// built anew and bound to it.
		/// </summary>
		public void UpdateDataSource(object[] data)
		{
			foreach (var view in parentView.Subviews)
				view.RemoveFromSuperview();
			bindings.Clear();
			LayoutManager.Current.Build(this, LayoutDefinition.Parse(Widgets.DataList.DataListLayoutTemplate.ToLayoutXml(templateDefinition)), parentView);
			DataBind(data.Length > 0 ? data[0] : null);
		}

		/// <summary>
		/// Builds the views of the layout string (with the DataList elements &lt;container&gt; and
		/// &lt;label field='..'/&gt;) in a new instance that shows the default field values.
		/// </summary>
		/// <summary>
		/// The slot of the layout with the content id: a view over the layout's control whose id
		/// is that number; null when the layout has none.
		/// </summary>
		internal LayoutView ForContentId(int contentId)
		{
			ControlProxy proxy;
			var view = Controls.TryGetValue(contentId.ToString(), out proxy) ? proxy.View as UIView : null;
			if (view == null)
				return null;
			var slot = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<LayoutView>(view.Subviews));
			if (slot == null)
			{
				slot = new LayoutView { ContentId = contentId };
				view.AddSubview(slot);
			}
			slot.Frame = view.Frame;
			return slot;
		}

		public LayoutTemplate Build(string layout)
		{
			var instance = new LayoutTemplate(templateWidth, rowHeight) { DefaultFieldValues = DefaultFieldValues };
			var container = new UIView(new CoreGraphics.CGRect(0, 0, templateWidth > 0 ? templateWidth : UIScreen.MainScreen.Bounds.Width, 0));
			LayoutManager.Current.Build(instance, LayoutDefinition.Parse(Widgets.DataList.DataListLayoutTemplate.ToLayoutXml(layout)), container);
			instance.DataBind(new CMSListContent(DefaultFieldValues ?? new Dictionary<string, string>()));
			return instance;
		}

		/// <summary>
		/// Adds the built views to the layout, after the ones it holds.
		/// </summary>
		/// <summary>
		/// Builds the template in the cell: its layout goes under the cell's own views, which stay on top.
		/// </summary>
		public void Build(UITableViewCell cell, params UIView[] views)
		{
			if (visualRoot != null && visualRoot.Superview != cell.ContentView)
				cell.ContentView.InsertSubview(visualRoot, 0);
			foreach (var view in views)
				if (view != null && view.Superview == cell.ContentView)
					cell.ContentView.BringSubviewToFront(view);
		}

		public void AddTo(DWFrameLayout target)
		{
			if (Root != null)
				target.AddControl(Root, new DWLayoutParam(SizingType.MatchParent, SizingType.WrapContent));
			var linear = target as DWLinearLayout;
			if (linear != null)
				linear.AddedTemplates.Add(this);
		}

		/// <summary>
		/// Shows the value in the control of the name.
		/// </summary>
		public void SetProperty(string name, object value)
		{
			ControlProxy proxy;
			if (controls.TryGetValue(name, out proxy))
				proxy.Refresh(value);
		}

		/// <summary>
		/// The template's root layout, built in code: of the frame given, or as wide as given.
		/// </summary>
		public DWFrameLayout FrameLayout(CoreGraphics.CGRect frame, bool wrapContent = true)
		{
			visualRoot = new DWFrameLayout(frame) { wrapsContent = wrapContent };
			return visualRoot;
		}

		public DWFrameLayout FrameLayout(nfloat width, bool wrapContent = true)
		{
			return FrameLayout(new CoreGraphics.CGRect(0, 0, width, 0), wrapContent);
		}
}
}
