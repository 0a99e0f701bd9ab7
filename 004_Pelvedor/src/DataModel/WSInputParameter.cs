using System;
using System.Linq;
using Foundation;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Pelvedor.DataModel
{
	[Serializable]
	[DebuggerDisplay("Input parameter '{Name}' > Value: '{Value}', DefaultValue: '{DefaultValue}'")]
	[Preserve(AllMembers = true)]
	sealed class WSInputParameter
	{
		internal static readonly Regex LookupParameterRegex;
		
        
		/// <summary>
		/// The template handler, automated value and data type are not serialized and are empty
		/// after deserialization.
		/// </summary>
		[NonSerialized]
		private TextTemplate valueTemplateHandler;
		
		[NonSerialized]
        object lastKnownAutomatedValue;

		[NonSerialized]
		string dataType;
		
		object defaultValue;

		bool isRequired;

		bool isParameterBound;

		bool isSearchable;

		string name;

		WSParamterType parameterType;

		object value;

		string template;

		AMWebservice webService;

        /// <summary>
        /// The setter ignores the value.
        /// </summary>
        internal Guid Id
        {
            set
            {
               
            }
        }
        
        internal string DataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				dataType = value;
			}
		}
        
		internal Guid? DataTypeId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// A null default is still stored; in debug builds it also triggers a failure message.
        /// </summary>
        internal object DefaultValue
		{
			get { return defaultValue; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				defaultValue = value;
				if (defaultValue == null)
				{
                    Debug.Fail($"Value was null on {GetType().Name}.{nameof(DefaultValue)}.");
					return;
				}
			}
		}
        
        internal bool IsRequired
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
                isRequired = value;
				// A required parameter should appear at most once in its web service; the name
				// must be set before this check counts it.
				if (value == false)
				{
					return;
				}
				int itemsCount = 0;
				if (webService != null)
				{
					itemsCount = webService.InputParameters.Count(p => p.Name == name);
				}
                
				Debug.Assert(itemsCount < 2);
			}
		}

        internal bool IsParameterBound
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isParameterBound = value;
			}
		}
        
        internal bool IsSearchable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isSearchable = value;
				// Search is enabled on the web service only when the parameter is both searchable
				// and required, so IsRequired must be set first.
				if ((value == true) && (isRequired == true))
				{
			        Debug.Assert(webService != null);
                    webService.SearchEnabled = isSearchable;
				}
			}
		}
		
        internal string Name
        {
            get { return name; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                name = value;
            }
        }
        
		/// <summary>
		/// The web service property the parameter feeds (such as UpdateAfter or RetryOnFailure);
		/// empty for a plain parameter.
		/// </summary>
		internal string PropertyName { get; set; }

		internal bool IsUploadParameter { get; set; }

		internal WSParamterType ParameterType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                parameterType = value;
            }
        }
        
		internal object Value
		{
			get { return value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.value = value;
			}
		}

		internal string ValueTemplate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.template = value;
				
				// Setting the template rebuilds its handler each time.
				this.valueTemplateHandler = new TextTemplate(this.template);
			}
		}

		internal AMWebservice WebService
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                webService = value;
            }
		}

		public WSInputParameter()
		{
		}



		[MethodImpl(MethodImplOptions.NoInlining)]
        internal void Reset()
		{
			// Parameters that are neither editable nor protected always lose their value on reset.
			if (this.parameterType != WSParamterType.ParameterTypeEditable && this.parameterType != WSParamterType.ParameterTypeProtected)
			{
				this.Value = null;
				return;
			}
			object value = default(object);
			// Editable or protected parameters keep their value only when required; others are
			// cleared.
			if (this.isRequired)
			{
				value = this.value;
			}
			this.Value = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetValue(object value, bool directValue = false)
		{
			// Only content-id parameters store a value here; null is rejected and directValue has
			// no effect.
			if (dataType == PropertyKeys.PropertyKeyContentId)
			{
				if (value == null)
				{
					Debug.Fail("Value is accidentially null.");
					return;
				}
				this.value = value;

			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetValueUsingTemplate(object value)
		{
            SetValue(value, directValue: false);
		}
    }
}
