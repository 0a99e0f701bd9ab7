/*
 * Reads XML layout templates into a tree of LayoutDefinition nodes. Parse builds a
 * LayoutDefinitionSettings from the root element, and Load then walks the elements recursively.
 * Each attribute goes through SetValue, Option children become property bags, a Caption child
 * becomes the node's label, and every other element becomes a child node linked to its parent.
 * SetValue maps known attribute names onto typed fields such as sizes, margins, alignment and
 * expressions, and keeps unknown names in ExtraFields for the indexers. It then clears the cached
 * DWLayoutParam so the parameters are rebuilt from the new values. All nodes of one template share
 * one settings object.
 */
using System.Collections.Generic;
using UIKit;
using CoreAnimation;
using Newtonsoft.Json;
using Foundation;
using CoreGraphics;
using Valvonix.Signature.Touch;

using AVFoundation;
using MediaPlayer;


namespace Pelvedor
{
    /// <summary>
    /// The base of every template node. It holds the shared settings and reads values through
    /// GetValue, which each subclass defines.
    /// </summary>
    abstract class LayoutDefinitionCell
    {
        public DWAlignment HAlign;
        public DWAlignment VAlign;
        private LayoutDefinitionSettings settings;
        public LayoutDefinitionSettings Settings { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]private set; [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public LayoutDefinitionCell(LayoutDefinitionSettings settings)
        {
            // Null settings are replaced by defaults, so Settings is never null for any node.
            this.settings = settings ?? new LayoutDefinitionSettings();
            Settings = this.settings;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public virtual void SetValue(string name, string value)
        {
            this[name] = value;
        }

        /// <summary>
        /// Reading goes to GetValue, and writing has no effect.
        /// </summary>
        public string this[string name] { get { return GetValue(name); } [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { } }

		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		protected abstract string GetValue(string value);

		/// <summary>
		/// This returns the value of the first key that has one. For example, cell["layout_width",
		/// "width"] falls back to "width". A null or empty key list gives null. A single key binds
		/// to the one-key indexer instead, so this one is reached with two or more keys or with an
		/// explicit array.
		/// </summary>
		public string this[params string[] keys]
		{
			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
			get
			{
				if ( keys == null )
					return null;
				foreach ( var key in keys )
				{
					var value = GetValue( key );
					if ( value != null )
						return value;
				}
				return null;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        protected virtual void AfterLoaded()
        {
        }
    }

    partial class LayoutDefinitionLabel : LayoutDefinitionCell
    {
        private LayoutDefinition definition;
        private DWPadding controlMargin;
        private LayoutDefinitionLabel.LabelPosition position;
        private Pelvedor.Expressions.IExpression valueExpression;
        public LayoutDefinitionLabel.LabelPosition Position { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]private set; [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public Pelvedor.Expressions.IExpression ValueExpression { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]private set; [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        /// <summary>
        /// Top and Bottom put the label above or below the control, and Left and Right beside it.
        /// </summary>
        public bool OrientationIsVertical { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return Position == LabelPosition.Top || Position == LabelPosition.Bottom; } }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public LayoutDefinitionLabel(LayoutDefinition definition, LayoutDefinitionSettings settings)
            : base(settings)
        {
            this.definition = definition;
            // A new label sits on the left until a position value says otherwise.
            Position = LabelPosition.Left;
        }

        /// <summary>
        /// "text" (or "value") gives the caption, "position" the side it sits on; a position that
        /// is not known keeps the label on the left.
        /// </summary>
        public override void SetValue(string name, string value)
        {
            // A null name becomes "" and matches no case. Other unknown names are ignored as well,
            // because the base SetValue is not called.
            switch ((name ?? "").ToLowerInvariant())
            {
                case "text":
                case "value":
                    ValueExpression = new TextTemplate(value);
                    break;
                case "position":
                    LabelPosition parsed;
                    // Parsing ignores case, so "bottom" gives Bottom. Enum.TryParse also accepts
                    // numeric strings, so "0" gives Top.
                    if (System.Enum.TryParse(value, true, out parsed))
                        Position = parsed;
                    break;
            }
        }

        /// <summary>
        /// The margin the control keeps beside its label.
        /// </summary>
        public DWPadding ControlMargin { get { return controlMargin; } }

        /// <summary>
        /// A label has no values of its own.
        /// </summary>
        protected override string GetValue(string value)
        {
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public void UpdateControlMargin(DWPadding margin)
        {
            // Null clears the margin. Otherwise the label keeps what margin.Copy() returns, not
            // the instance that was passed in.
            controlMargin = margin == null ? null : margin.Copy();
        }

        public enum LabelPosition
        {
            Top,
            Left,
            Right,
            Bottom,
        }
    }

    partial class LayoutDefinition : LayoutDefinitionCell
    {
        /// <summary>
        /// Filled once by the static constructor, with case-insensitive keys.
        /// </summary>
        internal static Dictionary<string, string> ColorMap;
        private static CommandHandler commandHandler;
        /// <summary>
        /// Shared by all nodes. Initialize uses it to give each new node its own default id.
        /// </summary>
        private static int counter;
        private LayoutDefinition parent;
        private List<LayoutDefinition> children;
        private List<PropertyBag> options;
        private Dictionary<string, string> extraFields;
        private DWLayoutParam cachedLayoutParam;
        private string _ui;
        private LayoutDefinitionLabel label;
        private float parallaxScrollSpeed;
        public static CommandHandler CommandHandler { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return commandHandler; } }
        public LayoutDefinition Parent { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return parent; } [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { parent = value; } }
        /// <summary>
        /// Follows Parent up to the root, so a grandchild and its parent both return the same root
        /// node.
        /// </summary>
        public LayoutDefinition Template { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return parent == null ? this : parent.Template; } }
        public List<LayoutDefinition> Children { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return children; } [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { children = value; } }
        public List<PropertyBag> Options { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return options; } [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { options = value; } }
        public Dictionary<string, string> ExtraFields { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return extraFields; } [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { extraFields = value; } }
        public string ui { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return _ui; } [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { _ui = value; } }
        public Pelvedor.Expressions.IExpression ValueExpression;
        public Pelvedor.Expressions.IExpression VisibleExpression;
        /// <summary>
        /// Only the exact names "FrameLayout" and "LinearLayout" are counted; case matters.
        /// </summary>
        public bool AddChildViewsRecursive { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return _ui == "FrameLayout" || _ui == "LinearLayout"; } }
        public Orientation Orientation;
        /// <summary>
        /// The parameters are built from this node on first access and reused until
        /// ClearLayoutParamCache runs, which happens on every SetValue and after loading.
        /// </summary>
        public DWLayoutParam LayoutParam { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return cachedLayoutParam ?? (cachedLayoutParam = new DWLayoutParam(this)); } }
        public bool HasLabel { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return label != null; } }
        public LayoutDefinitionLabel Label { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return label; } [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { label = value; } }
        public DWAlignment Align;
        public float Flex;
        public SizingType WidthSizing = SizingType.MatchParent;
        /// <summary>
        /// With no size given, a node fills its parent's width and takes its content's height.
        /// </summary>
        public SizingType HeightSizing = SizingType.WrapContent;
        /// <summary>
        /// Margin values as written: one for all sides, two for vertical and horizontal, or four.
        /// </summary>
        public System.nfloat[] MarginArray = new System.nfloat[0];
        public float BorderWidth;
        public string BorderColor;
        /// <summary>
        /// Alignment words as written, e.g. "top left"; null when none is given.
        /// </summary>
        public string Alignment;
        public float Weight;
        private string id;
        public float ParallaxScrollSpeed { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]private set; [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public string Id { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get { return id; } [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { id = value; } }
        /// <summary>
        /// The binding context of the template being built from this node (a
        /// LayoutBindingContext), set by LayoutManager.Build.
        /// </summary>
        internal object CurrentContext { get; set; }
        /// <summary>
        /// Initialize creates the collections and the default id before anything is loaded.
        /// </summary>
        public LayoutDefinition(LayoutDefinitionSettings settings)
            : base(settings)
        {
            Initialize();
        }

        /// <summary>
        /// Reads a template, e.g. "&lt;template xmlns='http://android.schemas.com'&gt;&lt;LinearLayout
        /// orientation='vertical'&gt;&lt;Label text='{Name}'/&gt;&lt;/LinearLayout&gt;&lt;/template&gt;": the
        /// root is the template itself, each element below it a node named by its ui type.
        /// </summary>
        internal static LayoutDefinition Parse(string xml)
        {
            // A null or blank template falls back to LayoutTemplate.EmptyDefinition. Malformed XML
            // makes XElement.Parse throw.
            var root = System.Xml.Linq.XElement.Parse(string.IsNullOrWhiteSpace(xml) ? LayoutTemplate.EmptyDefinition : xml);
            // The version and maximum width are read from the root element only, and this one
            // settings object then goes to every node.
            var settings = new LayoutDefinitionSettings(root);
            var definition = new LayoutDefinition(settings);
            definition.Load(root);
            return definition;
        }

        void Load(System.Xml.Linq.XElement element)
        {
            // Only the local name is used, so a namespace prefix on an element is ignored. The
            // root node's ui is the root element's own name, for example "template".
            ui = element.Name.LocalName;
            foreach (var attribute in element.Attributes())
            {
                // The xmlns attributes are skipped so they do not end up in ExtraFields.
                if (attribute.IsNamespaceDeclaration)
                    continue;
                // Attributes go through SetValue in document order. When two attributes map to the
                // same field, such as "width" and "layout_width", the later one wins.
                SetValue(attribute.Name.LocalName, attribute.Value);
            }
            foreach (var childElement in element.Elements())
            {
                // <Option key='..' value='..'/> elements are the choices of a lookup or picker, and
                // a <Caption text='..' position='..'/> element is the label of its parent.
                if (childElement.Name.LocalName == "Option")
                {
                    var bag = new PropertyBag();
                    foreach (var attribute in childElement.Attributes())
                        bag[attribute.Name.LocalName] = attribute.Value;
                    // Options are kept in document order, as a bag holding every attribute of the
                    // Option element.
                    options.Add(bag);
                    continue;
                }
                if (childElement.Name.LocalName == "Caption")
                {
                    // A Caption element replaces any label made from a "label" attribute, because
                    // attributes are read before child elements. A second Caption replaces the
                    // first one.
                    Label = new LayoutDefinitionLabel(this, Settings);
                    foreach (var attribute in childElement.Attributes())
                        Label.SetValue(attribute.Name.LocalName, attribute.Value);
                    continue;
                }
                // The child shares this node's settings. Parent is set before Load, so Template
                // already leads to the root while the child is being read.
                var child = new LayoutDefinition(Settings);
                child.Parent = this;
                child.Load(childElement);
                children.Add(child);
            }
            // This runs after the attributes and the whole subtree have been read.
            AfterLoaded();
        }

        /// <summary>
        /// A size as written: match_parent/fill_parent, wrap_content, or a number of points
        /// ("120" or "120dp").
        /// </summary>
        static SizingType ParseSizing(string value, SizingType fallback)
        {
            // Null or empty input, and anything unrecognised such as "auto", returns the fallback,
            // which is the field's current value. " Wrap_Content " gives WrapContent, and "120dp"
            // becomes "120", which gives Constant(120).
            if (string.IsNullOrEmpty(value))
                return fallback;
            var text = value.Trim().ToLowerInvariant();
            if (text == "match_parent" || text == "fill_parent" || text == "fill")
                return SizingType.MatchParent;
            if (text == "wrap_content" || text == "wrap")
                return SizingType.WrapContent;
            float points;
            // Every "dp", "px" and "pt" is removed before parsing. The invariant culture makes
            // "1.5" parse the same way on any device locale.
            if (float.TryParse(text.Replace("dp", "").Replace("px", "").Replace("pt", ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out points))
                return SizingType.Constant(points);
            return fallback;
        }

        static float ParseFloat(string value)
        {
            float result;
            // When parsing fails, result is left at 0, so null, "" or "abc" all read as 0.
            float.TryParse((value ?? "").Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
            return result;
        }

        /// <summary>
        /// Reads from the extra fields; null when the key is missing.
        /// </summary>
        protected override string GetValue(string value)
        {
            string result;
            // A null key returns null instead of reaching the dictionary, which would throw on a
            // null key.
            if (extraFields != null && value != null && extraFields.TryGetValue(value, out result))
                return result;
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void Initialize()
        {
            children = new List<LayoutDefinition>();
            options = new List<PropertyBag>();
            extraFields = new Dictionary<string, string>();
            // The backing field and the property both start at 1.
            parallaxScrollSpeed = 1f;
            ParallaxScrollSpeed = 1f;
            // The counter is pre-incremented, so the first node made in the process gets
            // "control1", the next "control2", and so on, until an id or name attribute replaces
            // it.
            id = "control" + (++counter);
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        protected override void AfterLoaded()
        {
            // A linear layout without an orientation stacks its children vertically; the layout
            // parameters are worked out again from the values just read.
            ClearLayoutParamCache();
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public override void SetValue(string name, string value)
        {
            // A null name is ignored, and the layout cache is left as it is.
            if (name == null)
                return;
            // Keys are lower-cased and the "android:" prefix is dropped, so "android:Layout_Width"
            // reaches the "layout_width" case.
            var key = name.ToLowerInvariant();
            if (key.StartsWith("android:"))
                key = key.Substring(8);
            switch (key)
            {
                case "layout_width":
                case "width":
                    WidthSizing = ParseSizing(value, WidthSizing);
                    break;
                case "layout_height":
                case "height":
                    HeightSizing = ParseSizing(value, HeightSizing);
                    break;
                case "layout_margin":
                case "margin":
                    // Both commas and spaces separate values, so "4, 8" gives [4, 8]. An empty
                    // value gives an empty array, and a part that is not a number gives 0.
                    var parts = (value ?? "").Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                    MarginArray = new System.nfloat[parts.Length];
                    for (int i = 0; i < parts.Length; i++)
                        MarginArray[i] = ParseFloat(parts[i]);
                    break;
                case "layout_weight":
                case "weight":
                    Weight = ParseFloat(value);
                    break;
                case "flex":
                    Flex = ParseFloat(value);
                    break;
                case "layout_gravity":
                case "gravity":
                case "alignment":
                case "align":
                    // The separators '|' become spaces and both centre directions become plain
                    // "center". For example, "center_vertical|LEFT" becomes "center left".
                    Alignment = string.IsNullOrEmpty(value) ? null : value.ToLowerInvariant().Replace('|', ' ').Replace("center_vertical", "center").Replace("center_horizontal", "center");
                    break;
                case "orientation":
                    // Any value other than "horizontal", in any case, including null, gives
                    // vertical.
                    Orientation = "horizontal".Equals(value, System.StringComparison.OrdinalIgnoreCase) ? Orientation.horizontal : Orientation.vertical;
                    break;
                case "border":
                case "borderwidth":
                    BorderWidth = ParseFloat(value);
                    break;
                case "bordercolor":
                    BorderColor = value;
                    break;
                case "id":
                case "name":
                    Id = value;
                    break;
                case "text":
                case "value":
                    // A value with the "AM:" prefix is a command or a formatting, e.g.
                    // AM:FormatDateTimeLocal([{data:SendDate}]).
                    ValueExpression = value != null && value.TrimStart().StartsWith(Pelvedor.Expressions.Parser.CommandSignature, System.StringComparison.OrdinalIgnoreCase) ? Pelvedor.Expressions.Parser.ParseToExpression(value) : new TextTemplate(value);
                    // The raw text is also kept in ExtraFields under "text" or "value", so the
                    // indexers can read the string as written.
                    extraFields[key] = value;
                    break;
                case "visible":
                case "visibility":
                    // Visibility is always a plain text template. The "AM:" check applies only to
                    // text and value.
                    VisibleExpression = new TextTemplate(value);
                    break;
                case "label":
                    // This creates a new label each time, replacing any label the node had.
                    Label = new LayoutDefinitionLabel(this, Settings);
                    Label.SetValue("text", value);
                    break;
                case "labelposition":
                    // The position is applied only if a label already exists. So a labelposition
                    // attribute has to come after the label attribute, and one before a Caption
                    // element is lost.
                    if (Label != null)
                        Label.SetValue("position", value);
                    break;
                case "parallaxscrollspeed":
                    ParallaxScrollSpeed = parallaxScrollSpeed = ParseFloat(value);
                    break;
                default:
                    // Unknown keys are stored in their lower-cased form, so "BackgroundColor" is
                    // kept as "backgroundcolor". Lookups through the indexers must use the
                    // lower-case key.
                    extraFields[key] = value;
                    break;
            }
            // Any change that is not ignored invalidates the cached layout parameters.
            ClearLayoutParamCache();
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        internal void ClearLayoutParamCache()
        {
            cachedLayoutParam = null;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        internal void ResetAppItemContext()
        {
        }
        /// <summary>
        /// The static constructor runs once, before the class is first used, so ColorMap is filled
        /// before any template reads it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        static LayoutDefinition()
        {
            // Colour names a template may use in place of a hex value.
            ColorMap = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
            {
                { "black", "#000000" },
                { "white", "#FFFFFF" },
                { "gray", "#808080" },
                { "lightgray", "#D3D3D3" },
                { "darkgray", "#A9A9A9" },
                { "red", "#FF0000" },
                { "green", "#00FF00" },
                { "blue", "#0000FF" },
                { "yellow", "#FFFF00" },
                { "orange", "#FFA500" },
                { "transparent", "#00000000" },
            };
        }

    }
}
