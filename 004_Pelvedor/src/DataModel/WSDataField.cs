using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Pelvedor.DataModel
{
	[DebuggerDisplay("{Name}")]
	class WSDataField : AMDataField
	{
		string path;

        bool isMultilingual;

        Dictionary<string, List<PropertyBag>> extraProperties;

        /// <summary>
        /// Write-only; the value is kept for the owning field.
        /// </summary>
        internal string Path
        {
            set
            {
                path = value;
            }
        }

        internal bool IsMultilingual
        {
            set
            {
                isMultilingual = value;
            }
        }
        
        internal Dictionary<string, List<PropertyBag>> ExtraProperties
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                extraProperties = value;
            }
        }
        
		/// <summary>
		/// The table of the web service result the field is a column of; null for a field outside
		/// a table.
		/// </summary>
		internal AMDataTable DataTable { get; set; }

		internal string FieldName { get; set; }

		internal bool IsNextPagingParameter { get; set; }

		internal bool IsNextPagingUrlParameter { get; set; }

		internal bool IsTemplatedField { get; set; }

		internal string XmlDataPath { get; set; }

		public WSDataField()
		{
		}
        
		/// <summary>
		/// Web-service fields never use the display function in text templates, which keeps
		/// DisplayFunction from being read.
		/// </summary>
		public override bool UseDisplayFunctionInTextTemplate
		{
			get 
			{
			    return false;
			}
		}

        /// <summary>
        /// Throws on every read; callers must check UseDisplayFunctionInTextTemplate first.
        /// </summary>
        public override FieldDisplayFuncDelegate DisplayFunction
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        
        
        /// <summary>
        /// Maps a numeric range from From to To to a display value.
        /// </summary>
        struct DoubleRange
        {
            double from;

            double to;

            string value;

            public double From
            {
				[MethodImpl(MethodImplOptions.NoInlining)]    
				set
                {
                    from = value;
                }
            }

			public double To
			{
				[MethodImpl(MethodImplOptions.NoInlining)]    
				set
				{
					to = value;
				}
			}

			public string Value
			{
				[MethodImpl(MethodImplOptions.NoInlining)]    
				set
				{
					this.value = value;
				}
			}
        }
        /// <summary>
        /// Always false for web-service fields.
        /// </summary>
        public bool ContainsRange
        {
            get
            {
                return false;
            }
        }
	}
}
