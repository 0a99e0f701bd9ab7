/*
 * Declares marker attributes that tag classes, interfaces, methods and properties with names, ids,
 * versions, layout files, display settings, disallowed buttons and feature blocks. Each one only
 * stores what its constructor or named arguments receive, and attribute values are read back
 * through reflection. Several expose write-only properties, so a value can be given as a named
 * argument in the usage but cannot be read back through that property. The data connector, script,
 * id, disallow and feature attributes allow several instances per target, while the compatibility,
 * layout and method-name attributes allow one.
 */
using System;
using System.Runtime.CompilerServices;

namespace System
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    internal class BackwardsCompatibilityAttribute : Attribute
    {
        /// <summary>
        /// Both versions start as empty strings and are replaced by the constructor through the
        /// write-only setters below, so a null argument leaves the field null.
        /// </summary>
        private string _requiredVersion = "";
        private string _preferedVersion = "";

        internal string RequiredVersion
        {
            set { _requiredVersion = value; }
        }

        internal string PreferedVersion
        {
            set { _preferedVersion = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BackwardsCompatibilityAttribute(string requiredVersion, string preferedVersion)
        {
            this.RequiredVersion = requiredVersion;
            this.PreferedVersion = preferedVersion;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal class WidgetLayoutAttribute : Attribute
    {
        /// <summary>
        /// Starts empty, but the only constructor always overwrites it, so after construction it
        /// holds exactly the argument given, null included.
        /// </summary>
        private string _layoutFile = "";
        
        internal string LayoutFile
        {
            get { return _layoutFile; }
            set { _layoutFile = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WidgetLayoutAttribute(string layoutFile)
        {
            this.LayoutFile = layoutFile;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = false)]
    internal class DataConnectorAttribute : Attribute
    {
        private string _name = "";
        private int _datasourceid = 0;
        private string _datasource = "";

        public string Name
        {
            set { _name = value; }
        }

        public int DataSourceId
        {
            set { _datasourceid = value; }
        }

        public string DataSource
        {
            set { _datasource = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataConnectorAttribute(string name)
        {
            _name = name;
            _datasource = name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataConnectorAttribute(string name, int displayid)
        {
            _name = name;
            // The displayid argument is stored as the data source id, while the source text still
            // repeats the name.
            _datasourceid = displayid;
            _datasource = name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataConnectorAttribute(string name, int displayid, string display)
        {
            _name = name;
            _datasourceid = displayid;
            // Only this form lets the data source text differ from the name.
            _datasource = display;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
    internal sealed class ScriptPropertyAttribute : Attribute
    {
        private string _propertyName;
        /// <summary>
        /// False unless the two-argument constructor sets it, so a single-argument usage reads as
        /// not a setter.
        /// </summary>
        private bool _isSetter;

        public String PropertyName
        {
            get { return this._propertyName; }
            private set { this._propertyName = value; }
        }

        public bool IsSetter
        {
            get { return this._isSetter; }
            private set { this._isSetter = value; }
        }

        /// <summary>
        /// Internal constructors mean only code with internal access can apply this attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ScriptPropertyAttribute(string propertyName)
        {
            this.PropertyName = propertyName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ScriptPropertyAttribute(string propertyName, bool isSetter)
        {
            this.PropertyName = propertyName;
            this.IsSetter = isSetter;
        }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = true)]
    internal sealed class ScriptMethodAttribute : Attribute
    {
        private string _methodName;

        public string MethodName
        {
            get { return this._methodName; }
            set { this._methodName = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ScriptMethodAttribute(string methodName)
        {
            this._methodName = methodName;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false, AllowMultiple = true)]
    internal sealed class PelvedorIDAttribute : Attribute
    {
        /// <summary>
        /// The id is kept as text and parsed with Guid.Parse on every read of ID, which throws
        /// FormatException for text that isn't a GUID; the string constructors don't check it, so a
        /// bad id only fails when read.
        /// </summary>
        private string _guid;

        public Guid ID
        {
            get
            {
                return Guid.Parse(_guid);
            }
            private set { _guid = value.ToString(); }
        }


        public string Name { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PelvedorIDAttribute()
        {
            // A new GUID is made in the constructor, and reflection builds a fresh attribute
            // instance on each retrieval, so two retrievals from the same target give different
            // IDs.
            _guid = Guid.NewGuid().ToString();
            // Both constructors without a name argument fall back to the same fixed name.
            Name = "App Machine";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PelvedorIDAttribute(string id)
        {
            _guid = id;
            Name = "App Machine";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PelvedorIDAttribute(string id, string name)
        {
            _guid = id;
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    internal sealed class PelvedorMethodAttribute : Attribute
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        internal string MethodName { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PelvedorMethodAttribute()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PelvedorMethodAttribute(string methodName)
        {
            this.MethodName = methodName;
        }
    }
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    internal sealed class DisallowAttribute : Attribute
    {
        private DisallowType _type;

        internal DisallowType Type { get { return _type; } private set { _type = value; } }

        /// <summary>
        /// Being private, this constructor cannot appear in an attribute usage, so every usage must
        /// name a DisallowType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DisallowAttribute()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DisallowAttribute(DisallowType type)
        {
            Type = type;
        }


        /// <summary>
        /// Nested, so usages write DisallowAttribute.DisallowType.ShareButton; since multiple
        /// instances are allowed, a class can disallow both buttons with two attributes.
        /// </summary>
        internal enum DisallowType
        {
            FavoriteButton,
            ShareButton
        }
    }

    /// <summary>
    /// Feature provider
    /// 
    /// Use this to inject features throughout the app via various blocks
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class FeatureProviderAttribute : Attribute
    {
        private string _block;
        private string _featurename;

        public string Block
        {
            get
            {
                return _block;
            }
            set
            {
                _block = value;
            }
        }

        public string Name
        {
            get
            {
                return _featurename;
            }
            set
            {
                _featurename = value;
            }
        }

        /// <summary>
        /// Takes no arguments; Block and Name are given as named arguments and stay null when
        /// omitted.
        /// </summary>
        public FeatureProviderAttribute()
            : base()
        {
        }
    }
}
