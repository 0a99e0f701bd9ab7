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
    /// Base for layout nodes that are filled from name and value pairs.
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
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public virtual void SetValue(string name, string value)
        {
            this[name] = value;
        }

        public string this[string name] { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { } }

		/// <summary>
		/// Returns the value for one key, or null when it is missing; the indexer relies on null
		/// meaning absent.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
		protected abstract string GetValue(string value);

		/// <summary>
		/// Tries each key in order and returns the first value that is not null, so earlier keys
		/// win over fallbacks.
		/// </summary>
		public string this[params string[] keys]
		{
			[System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
			get
			{
				// A null key array gives null instead of throwing.
				if ( keys == null )
					return null;
				foreach ( var key in keys )
				{
					var value = GetValue( key );
					// An empty string is not null and is returned, so it stops the search.
					if ( value != null )
						return value;
				}
				// No keys, or no key with a value, gives null.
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
        /// Tells whether the label sits above or below the control rather than beside it.
        /// </summary>
        public bool OrientationIsVertical { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public LayoutDefinitionLabel(LayoutDefinition definition, LayoutDefinitionSettings settings)
            : base(settings)
        {
            this.definition = definition;
        }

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
        }

        /// <summary>
        /// Side of the control the label is placed on.
        /// </summary>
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
        /// Shared across all definitions; it is filled in the static constructor.
        /// </summary>
        internal static Dictionary<string, string> ColorMap;
        private static CommandHandler commandHandler;
        /// <summary>
        /// Static counter shared by every instance.
        /// </summary>
        private static int counter;
        private LayoutDefinition parent;
        private List<LayoutDefinition> children;
        private List<PropertyBag> options;
        private Dictionary<string, string> extraFields;
        /// <summary>
        /// Cached result for LayoutParam; ClearLayoutParamCache must run after any change that
        /// affects layout.
        /// </summary>
        private DWLayoutParam cachedLayoutParam;
        private string _ui;
        private LayoutDefinitionLabel label;
        /// <summary>
        /// Speed factor for the parallax effect in header pictures.
        /// </summary>
        private float parallaxScrollSpeed;
        public static CommandHandler CommandHandler { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public LayoutDefinition Parent { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { parent = value; } }
        public LayoutDefinition Template { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public List<LayoutDefinition> Children { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { children = value; } }
        public List<PropertyBag> Options { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { options = value; } }
        public Dictionary<string, string> ExtraFields { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { extraFields = value; } }
        public string ui { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { _ui = value; } }
        /// <summary>
        /// Expression that gives the node's value.
        /// </summary>
        public Pelvedor.Expressions.IExpression ValueExpression;
        /// <summary>
        /// Expression that decides whether the node is shown.
        /// </summary>
        public Pelvedor.Expressions.IExpression VisibleExpression;
        public bool AddChildViewsRecursive { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public DWLinearLayout.Orientation Orientation;
        public DWLayoutParam LayoutParam { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public bool HasLabel { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]get; }
        public LayoutDefinitionLabel Label { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { label = value; } }
        public DWAlignment Align;
        public float Flex;
        public SizingType WidthSizing = SizingType.MatchParent;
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
        public string Id { [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]set { id = value; } }
        public LayoutDefinition(LayoutDefinitionSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Reads from the extra fields; null when the key is missing.
        /// </summary>
        protected override string GetValue(string value)
        {
            string result;
            if (extraFields != null && value != null && extraFields.TryGetValue(value, out result))
                return result;
            return null;
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        private void Initialize()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        protected override void AfterLoaded()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        public override void SetValue(string name, string value)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        internal void ClearLayoutParamCache()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        internal void ResetAppItemContext()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining )]
        static LayoutDefinition()
        {
        }

    }
}
